/*
 * Tilts this object about its local Z axis as ApplyMovement reports steering, shrinking the tilt
 * as the skateboard speeds up and easing toward it over time.
 */
using UnityEngine;
using Skatebirb.SkateControl;


namespace Skatebirb.Gameplay
{
	public class RotateGraphicsOnDirectionApplied : MonoBehaviour 
	{
		[SerializeField] private float SteeringInputToAngle = -18.0f;
		[SerializeField] private float MinimumTiltAtSpeed = 5.0f;
		[SerializeField] private float MinimumTilt = 0.3f;
		[SerializeField] private float TiltPerSecond = 1.0f;

		[SerializeField] private ApplyMovement movement = null;

		private float lastInput = 0.0f; // internal animated value

		protected void Awake()
		{
			movement.OnSteeringChanged += OnDirectionApplied;
		}

		private void OnDirectionApplied(float inputRaw)
		{
			// The target tilt is in degrees. For example, with input 1 and LocalSpeed 2.5, the
			// clamped ratio is 2.5/5 = 0.5, the lerp factor is 0.65, and the target is -18 * 0.65
			// = -11.7.
			float reqInput = SteeringInputToAngle * inputRaw * Mathf.Lerp(1.0f, MinimumTilt, Mathf.Clamp(movement.OurSkateboard.LocalSpeed / MinimumTiltAtSpeed, 0.0f, 1.0f));

			// approach req. input by up to per second
			reqInput = Mathf.MoveTowards(lastInput, reqInput, (TiltPerSecond * Time.deltaTime));
			lastInput = reqInput;
						
			if (!movement.OurSkateboard.Trick.IsBusy())
			{
				transform.localRotation = Quaternion.Euler(0.0f, 0.0f, reqInput);
			}
			else
			{
				// lastInput was still advanced above, so once the trick ends the tilt resumes from
				// that eased value rather than from zero.
				transform.localRotation = Quaternion.identity;
			}
		}

		protected void OnDestroy()
		{
			movement.OnSteeringChanged -= OnDirectionApplied;
		}


	}

}
