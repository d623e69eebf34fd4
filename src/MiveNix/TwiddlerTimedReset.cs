/*
 * Watches the inherited switch, and when it changes in a direction enabled by onToOff or offToOn,
 * counts down resetTime and then twiddles it to the opposite state. While counting, it can loop a
 * tick-tock clip that changes to the fast clip for the last quarter of the time.
 */
using UnityEngine;

/*
*
*	This follower sets the twiddle-to object to the opposite state after a set amount of time
*
*/

namespace MiveNix
{
	public class TwiddlerTimedReset : Twiddler
	{
		[Tooltip("The length of time before the twiddler will set the switch back to its original value")]
		public float resetTime;

		[Header("References")]
		[Tooltip("(optional) the sound source for the looping tick-tock sounds")]
		public AudioSource tickTockAudioSource;

		[Header("Sounds")]
		public AudioClip tickTockSound;
		public AudioClip fastTickTockSound;


		protected bool lastSwitchState;
		protected bool hasLastState;
		protected float timeUntilReset;

		protected const float FastTickTockPercentRemaining = .25f;

		protected override void Update()
		{
			base.Update();

			if (toTwiddle == null)
			{
				return;
			}

			// The first frame only records the state, so the switch's starting value never begins
			// a countdown.
			if (hasLastState)
			{
				// Any change cancels a running countdown and its sound, even one that doesn't
				// start a new countdown.
				if (lastSwitchState != toTwiddle.SwitchState)
				{
					ResetTickTock();
					if (toTwiddle.SwitchState && onToOff)
					{
						timeUntilReset = resetTime;
					}
					if (!toTwiddle.SwitchState && offToOn)
					{
						timeUntilReset = resetTime;
					}
				}
			}

			lastSwitchState = toTwiddle.SwitchState;
			hasLastState = true;

			if (timeUntilReset > 0.0f)
			{
				timeUntilReset -= Time.deltaTime;
				if (timeUntilReset <= 0.0f)
				{
					ResetTickTock();
					// The flipped value is stored before twiddling, so if the switch takes that
					// value, the next Update sees no change and doesn't restart the countdown.
					lastSwitchState = !toTwiddle.SwitchState;
					Twiddle(lastSwitchState);
				}
				else if (tickTockAudioSource != null)
				{
					// For example, resetTime 4 with 1 second left gives 0.25, which meets the
					// threshold and picks the fast clip.
					float pctRemaining = timeUntilReset/resetTime;
					AudioClip idealClip = tickTockSound;
					if (pctRemaining <= FastTickTockPercentRemaining)
					{
						idealClip = fastTickTockSound;
					}
					// Playback restarts only when stopped or when the clip must change, so the
					// loop isn't restarted each frame.
					if (!tickTockAudioSource.isPlaying || tickTockAudioSource.clip != idealClip)
					{
						tickTockAudioSource.Stop();
						tickTockAudioSource.clip = idealClip;
						tickTockAudioSource.Play();
					}
				}
			}
		}

		protected void ResetTickTock()
		{
			// Zeroing the countdown cancels any pending reset.
			timeUntilReset = 0.0f;
			if (tickTockAudioSource != null && tickTockAudioSource.isPlaying)
			{
				tickTockAudioSource.Stop();
			}
		}
	}
}
