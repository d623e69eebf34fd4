/*
 * Scene-wide access point for spawning and despawning VideoTapeSet prefabs from the PoolManager
 * pool named "Video Tape Sets". Awake records the instance and looks up the pool, so the static
 * calls work only after Awake has run. StartTemporaryScene opens a list that records each set
 * spawned until EndTemporaryScene despawns them all and closes it. Only one temporary scene can be
 * open at a time. While the component is enabled, SpawnVideoTapeSet is also registered as a Lua
 * function with the Dialogue System.
 */
using UnityEngine;
using UnityEngine.Serialization;
using PathologicalGames;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;

namespace Skatebirb.VideoTapeScenes
{		
	public class VideoTapeSceneFactory : MonoBehaviour
	{	
		private string videoTapeSetsPoolName = "Video Tape Sets";

		// ### internal
		private static VideoTapeSceneFactory singleton;

		// ### poolz
		PathologicalGames.SpawnPool videoTapeSetsPool;

		/// <summary>
		/// Null whenever no temporary scene is open. The field is static, so it is shared by every
		/// instance.
		/// </summary>
		static List<VideoTapeSet> tempVideoTapeSetSpawns;

		// ### singleton stuff
		//
		private void Awake() 
		{
			// A second instance only logs an error and then takes over as the singleton.
			if (singleton != null)
			{
				Debug.LogError("You have multiple VideoTapeSceneFactories in the scene. Knock that crap off, or shit gunna get weird.");
			}
			singleton = this;
			videoTapeSetsPool = PathologicalGames.PoolManager.Pools[videoTapeSetsPoolName];

			if(videoTapeSetsPool == null)
			{
				Debug.LogError("You're missing your Video Tapes Sets spawn pool, shit gonna break");
			}
		}

		// ### public userbuttah libs
		//
		public static VideoTapeSet SpawnVideoTapeSet(string itemName)
		{
			// Spawns by prefab name. A missing prefab or one without a VideoTapeSet component logs
			// a message and returns null.
			Transform itemTrans = singleton.videoTapeSetsPool.Spawn(itemName);
			if(itemTrans == null)
			{
				Debug.Log("Video Tape Set '" + itemName + "' doesn't appear to exist. Sorry!");
				return null;
			}
			VideoTapeSet outputTapeSet = null;
			outputTapeSet = itemTrans.gameObject.GetComponent<VideoTapeSet>();
			if(outputTapeSet == null)
			{
				Debug.Log("Video Tape Set '" + itemName + "' doesn't appear to be a proper VideoTapeSet. You need to add that component to the prefab. Sorry!");
				return null;
			}

			// reset it
			itemTrans.localPosition = Vector3.zero;
			// Position and rotation are zeroed relative to whatever parent the pool gave the
			// instance.
			itemTrans.localRotation = Quaternion.identity;

			// Sets spawned while a temporary scene is open are remembered for EndTemporaryScene.
			if(tempVideoTapeSetSpawns	!= null)
			{
				tempVideoTapeSetSpawns.Add(outputTapeSet);
			}
			
			return outputTapeSet;
		}

		public static void DespawnVideoTapeSet(VideoTapeSet videoTapeSet)
		{
			if(videoTapeSet == null)
			{
				Debug.Log("You can't despawn nothing. Woah. That's pretty deep.");
				return;
			}
			singleton.videoTapeSetsPool.Despawn(videoTapeSet.transform);
			// After despawning, the transform is reparented under the pool's own transform.
			videoTapeSet.transform.parent = singleton.videoTapeSetsPool.transform;
		}

		// open temp scene
		//
		public static void StartTemporaryScene()
		{
			if(tempVideoTapeSetSpawns	!= null)
			{
				Debug.Log("You're trying to open a temporary scene ON TOP of another already-open scene, that won't work!");
				return;
			}
			tempVideoTapeSetSpawns = new List<VideoTapeSet>();
		}

		// close temp scene
		//
		public static void EndTemporaryScene()
		{
			if(tempVideoTapeSetSpawns	== null)
			{
				Debug.Log("Can't close a temporary scene if one was never opened");
				return;
			}
			// Each recorded set goes back to the pool. Dropping the list afterwards lets a new
			// temporary scene open.
			foreach(VideoTapeSet curVideoTapeSet in tempVideoTapeSetSpawns)
			{
				DespawnVideoTapeSet(curVideoTapeSet);
			}
			tempVideoTapeSetSpawns	= null;
		}

#region lua_bindings	
		private void OnEnable()
		{
			// The lambda is only used to obtain SpawnVideoTapeSet's MethodInfo; the empty string
			// is never actually passed. Lua scripts can then call SpawnVideoTapeSet with a set
			// name.
			Lua.RegisterFunction("SpawnVideoTapeSet", this, SymbolExtensions.GetMethodInfo(() => SpawnVideoTapeSet(string.Empty)));
		}
		
		private void OnDisable()
		{
			// Removes the Lua binding while the factory is disabled.
			Lua.UnregisterFunction("SpawnVideoTapeSet");
		}
#endregion
	}
}
