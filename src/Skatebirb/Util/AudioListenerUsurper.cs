/*
 * Takes over audio listening from another listener while this object is enabled.
 */
using UnityEngine;

namespace Skatebirb.Util {
    public class AudioListenerUsurper : MonoBehaviour {

        private AudioListener listenerToFollow;
	    
        private void OnEnable() {
            AudioListener ourListener = GetComponent<AudioListener>();
            AudioListener[] listeners = FindObjectsOfType<AudioListener>();
            // Only the first listener found that is not ours is disabled and followed. Any further
            // listeners stay enabled.
            foreach(AudioListener listener in listeners) {
                if(listener != ourListener) {
                    listener.enabled = false;
                    listenerToFollow = listener;
                    return;
                }
            }

            // we're the only audio listener! go us!
            return;
	    }

        /// <summary>
        /// Re-enables the listener that was taken over, so it resumes hearing once this object goes
        /// away.
        /// </summary>
        private void OnDisable() {
            if(listenerToFollow != null) {
                listenerToFollow.enabled = true;
                listenerToFollow = null;
            }
        }

        /// <summary>
        /// Copying the pose in LateUpdate means this listener sits where the followed one ended the
        /// frame.
        /// </summary>
        private void LateUpdate() {
            if(listenerToFollow != null) {
                transform.position = listenerToFollow.gameObject.transform.position;
                transform.rotation = listenerToFollow.gameObject.transform.rotation;
            }
        }

	}

}
