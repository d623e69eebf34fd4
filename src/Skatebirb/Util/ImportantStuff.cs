/*
 * Scene-wide singleton that gives static access to shared references: the minimap camera, the main
 * state-driven camera, the player's skateboard, the tricks configuration and the trickable
 * elements. It also maps GameLevels values to scene names. Awake registers the newest instance and
 * subscribes to Application.quitting to set isExiting. Start additively loads a store platform
 * scene when that platform's manager singleton is absent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Skatebirb.Birbs;
using Skatebirb.Managers;

namespace Skatebirb.Util {
    public class ImportantStuff : MonoBehaviour {

		protected bool isExiting;
		private static ImportantStuff singleton;

		[Header("Camera Stuff")]
		[SerializeField] protected UnityEngine.Camera miniMapCamera;
		private Cinemachine.CinemachineStateDrivenCamera mainStateCamera;

		public static bool IsExiting {
			get {
				// Also reports true outside play mode, when Application.isPlaying is false. This
				// getter, MiniMapCamera and MainStateCamera read the singleton without a null
				// check.
				return (singleton.isExiting || !Application.isPlaying);
			}
		}
		public static UnityEngine.Camera MiniMapCamera {
			get {
				return singleton.miniMapCamera;
			}
		}
		public static Cinemachine.CinemachineStateDrivenCamera MainStateCamera {
			get {
				return singleton.mainStateCamera;
			}
			set {
				if(singleton.mainStateCamera != value) {
					Debug.Log("Establishing link to main camera brain");
				}
				singleton.mainStateCamera = value;
			}
		}

		/// <summary>
		/// Array index equals the GameLevels value, 0 through 6, so both lists must stay in the
		/// same order.
		/// </summary>
		private string[] GameLevelScenes = { "title screen", "bedroom 1", "rooftop", "office", "server room", "bedroom 2", "credits" };
		public enum GameLevels {
			// client-usable levels
			title = 0,
			bedroom_1 = 1,
			rooftop = 2,
			office = 3,
			server_room = 4,
			bedroom_2 = 5,
			credits = 6,
			// number of client-usable levels
			NumLevels = 7,
			// scenes not currently used by players:
			Invalid = 1000
		}

		public static string GetLevelScene(GameLevels levelToGet) {
			if(singleton == null) {
				return null;
			}

			// Any value at or above NumLevels returns null instead of indexing past the array; for
			// example, Invalid (1000) does.
			if((int)levelToGet < (int)GameLevels.NumLevels) {
				return singleton.GameLevelScenes[(int)levelToGet];
			}
			return null;
		}

		public static GameLevels GetCurLevel() {
			string curScene = SceneManager.GetActiveScene().name;

			// Compares the active scene's name with each level scene. An unlisted scene, such as a
			// platform scene, yields Invalid.
			for(int i = 0; i < (int)GameLevels.NumLevels; i++) {
				if(curScene == singleton.GameLevelScenes[i]) {
					return (GameLevels)i;
				}
			}
			return GameLevels.Invalid;
		}

		private const string Win10StoreScene = "Win10 Platform";
		private const string SteamStoreScene = "Steam Store Platform";

		private void Awake() {
			if(singleton != null) {
				Debug.LogError("You have multiple ImportantStuff in the scene. Knock that crap off, or shit gunna get weird.");
			}
			// A second instance logs an error and then replaces the first as the singleton.
			singleton = this;

			Application.quitting += ApplicationExiting;

		}
		private void Start() {
			if(Managers.SteamStoreManager.Singleton == null) {
				Debug.Log("Steam Store Platform not found, triggering scene load");

				SceneManager.LoadScene(SteamStoreScene, LoadSceneMode.Additive);

				if(Managers.SteamStoreManager.Singleton == null) {
					Debug.LogError("Steam Store Platform scene load failed. This shouldn't be threaded. What?");
				}
			}
		}
		private void OnDestroy() {
			Application.quitting -= ApplicationExiting;
		}
		/// <summary>
		/// Static so the same method group can be added in Awake and removed in OnDestroy. It does
		/// nothing if no instance is registered.
		/// </summary>
		static void ApplicationExiting() {
			if(singleton == null) {
				return;
			}

			singleton.isExiting = true;
		}

		[Header("Skateboarding Stuff")]
		[SerializeField] private SkateboardGateway playerSkateboard;
		[SerializeField] private TricksConfiguration skateboardTricks;
		[SerializeField] private TrickableElementsGateway trickableElements;

		/// <summary>
		/// Exposes the player's board through its interface. BoardDecorator compares this board's
		/// OurDecorator with itself to tell whether it belongs to the player.
		/// </summary>
		public static ISkateboardGateway PlayerSkateboard {
			get {
				if(singleton == null) {
					return null;
				}
				return singleton.playerSkateboard;
			}
		}
		public static TricksConfiguration SkateboardTricks {
			get {
				if(singleton == null) {
					return null;
				}
				return singleton.skateboardTricks;
			}
		}
		public static ITrickableElementsGateway TrickableElements {
			get {
				if(singleton == null) {
					return null;
				}
				return singleton.trickableElements;
			}
		}

	}
}
