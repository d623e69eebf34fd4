/*
 * Loads the named scene on the first LateUpdate while the name is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using Skatebirb.Managers;
using Rewired;

namespace Skatebirb.Util
{	
	/// Load a scene immediately!
	public class LoadSceneImmediately : MonoBehaviour
	{
		[SerializeField]
		private string sceneToLoad;

		private void LateUpdate()
		{
			if (!string.IsNullOrEmpty(sceneToLoad))
			{
				SceneManager.LoadScene(sceneToLoad);
				// Clearing the name stops the load from repeating on later frames.
				sceneToLoad = null;
			}
		}
	}
}
