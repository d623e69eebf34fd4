/*
 * Oscillates a Light's intensity around the value it had when enabled, following a sine of
 * accumulated time. With timescaleImmune set it uses unscaled time.
 */
using UnityEngine;

namespace MiveNix
{
	public class CyclicIntensityOnLight : MonoBehaviour
	{
		public Light target;
		public float amplitude = 1;
		public float period = 1;
		
		public bool randomStart;

		public bool timescaleImmune;

		protected float neutralIntensity;
		protected float timeAccumulated = 0;

		/// <summary>
		/// Runs in the editor when the component is added or reset, and picks up a Light on the
		/// same object.
		/// </summary>
		void Reset()
		{
			if (target == null)
			{
				target = gameObject.GetComponent<Light>();
			}
		}

		private void OnEnable()
		{
			if (target == null)
			{
				return;
			}

			neutralIntensity = target.intensity;
			timeAccumulated = 0;

			if (randomStart)
			{
				timeAccumulated = Random.Range(0f, 100f);
			}
		}

		void Update()
		{
			if (target == null)
			{
				return;
			}

			var delta = Time.deltaTime;

			if (timescaleImmune)
			{
				delta = Time.unscaledDeltaTime;
			}

			timeAccumulated += delta;

			// With neutral intensity 2, amplitude 1 and period 0.5, intensity swings from 1 to 3
			// once every two seconds.
			float newIntensity = neutralIntensity + 
				Mathf.Sin(timeAccumulated * Mathf.PI / 180 * 360 * period) * amplitude;
			target.intensity = newIntensity;
		}
	}
}
