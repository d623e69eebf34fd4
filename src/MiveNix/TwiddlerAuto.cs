/*
 * Flips the inherited switch on a repeating timer, holding it on for timeSpentOn and off for
 * timeSpentOff. Awake sets the first countdown, and each Update counts it down after the base
 * Update runs.
 */
using UnityEngine;

/*
*
*	This twiddler automatically turns between on and off over time.
*
*/

namespace MiveNix
{
	public class TwiddlerAuto : Twiddler
	{
		[Header("Auto Tweaks")]

		[Tooltip("If 0.0f, initial time is randomized, if non-zero, this is the initial delay for the switch\'s first ON/OFF event (useful for setting up timed series of events)")]
		public float timeOffset;

		[Tooltip("Length of time switch is on (set to 0 for a single frame on)")]
		public float timeSpentOn;

		[Tooltip("Time between turning off and turning back on again")]
		public float timeSpentOff = 1.0f;

		private float timeUntilChange;

		protected override void Awake()
		{
			base.Awake();
			// A zero offset picks a random first countdown within the current state's duration.
			// For example, with the switch off and timeSpentOff at 1.0, the first flip comes
			// between 0 and 1 seconds.
			if (timeOffset == 0.0f)
			{
				if (toTwiddle.SwitchState)
				{
					timeUntilChange = Random.Range(0, timeSpentOn);
				}
				else
				{
					timeUntilChange = Random.Range(0, timeSpentOff);
				}
			}
			else
			{
				timeUntilChange = timeOffset;
			}
		}

		protected override void Update()
		{
			base.Update();

			timeUntilChange -= Time.deltaTime;
			// The countdown is reset to the full duration rather than added to, so overshoot past
			// zero is dropped and there is at most one flip per frame.
			if (timeUntilChange <= 0.0f)
			{
				toTwiddle.SwitchState = !toTwiddle.SwitchState;
				if (toTwiddle.SwitchState)
				{
					timeUntilChange = timeSpentOn;
				}
				else
				{
					timeUntilChange = timeSpentOff;
				}
			}
		}
	}
}
