/*
 * Stores, for one object in the scene, which mission it follows, which object to show or hide, and
 * four visibility flags. The flags cover completion, cutscenes, and whether the mission is
 * running. It has no logic or Unity callbacks of its own; each serialized field is exposed through
 * a matching read-write property.
 */
using UnityEngine;

namespace Skatebirb.Gameplay
{
	/// <summary>
	/// Shows or hides ThingToToggle by the state of the mission named MissionName; MissionManager
	/// applies the flags. With no ThingToToggle set, this object itself is toggled.
	/// </summary>
	public class MissionToggled : MonoBehaviour
	{
		[SerializeField] private string missionName;
		[SerializeField] private GameObject thingToToggle;

		/// <summary>
		/// Defaults to false while the three flags below default to true.
		/// </summary>
		[Tooltip("If true, shown only once the mission is completed; if false, only until then")]
		[SerializeField] private bool enabledWhenCompleted = false;
		[Tooltip("Shown while any mission cutscene plays")]
		[SerializeField] private bool enabledDuringCutscene = true;
		[Tooltip("Shown while this mission runs")]
		[SerializeField] private bool enabledDuringMission = true;
		[Tooltip("Shown while this mission does not run")]
		[SerializeField] private bool enabledOutsideMission = true;

		public string MissionName { get { return missionName; } set { missionName = value; } }
		/// <summary>
		/// Unity's overloaded != also treats a destroyed object as missing, so this object is
		/// returned then too; assigning null restores that fallback.
		/// </summary>
		public GameObject ThingToToggle { get { return thingToToggle != null ? thingToToggle : gameObject; } set { thingToToggle = value; } }
		public bool EnabledWhenCompleted { get { return enabledWhenCompleted; } set { enabledWhenCompleted = value; } }
		public bool EnabledDuringCutscene { get { return enabledDuringCutscene; } set { enabledDuringCutscene = value; } }
		public bool EnabledDuringMission { get { return enabledDuringMission; } set { enabledDuringMission = value; } }
		public bool EnabledOutsideMission { get { return enabledOutsideMission; } set { enabledOutsideMission = value; } }
	}
}
