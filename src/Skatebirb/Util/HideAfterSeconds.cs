using UnityEngine;

namespace Skatebirb.Util
{	
	/// Hides this gameObject a set number of seconds after it was enabled.
	public class HideAfterSeconds : MonoBehaviour
	{
		[SerializeField]
		private float secondsUntilHide;

		private float startTime = 1.0f;

		private void OnEnable()
		{
			// Level-relative time, so the timer restarts on a scene load and ignores real time
			// that passes outside the level.
			startTime = Time.timeSinceLevelLoad;
		}

		private void Update()
		{
			// Strictly greater, so with 0 seconds the object hides on the first frame after any
			// elapsed time.
			if (Time.timeSinceLevelLoad - startTime > secondsUntilHide)
			{
				this.gameObject.SetActive(false);
			}
		}
	}
}
