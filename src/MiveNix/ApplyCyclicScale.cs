/*
 * Pulses a transform's scale around the value captured on enable, following a sine of accumulated
 * time. With inUI set it uses unscaled time.
 */
using UnityEngine;

namespace MiveNix
{
	public class ApplyCyclicScale : MonoBehaviour
	{
		public Transform target;
		[Range(0, 1)]
		public float amplitude = .1f;
		public float period = 1;

		public bool randomStart;
		public bool inUI = false;
		protected Vector3 neutralScale;
		protected float timeAccumulated = 0;

		private void OnEnable()
		{
			if (target == null)
			{
				target = gameObject.transform;
			}

			neutralScale = target.localScale;
			timeAccumulated = 0;

			if (randomStart)
			{
				timeAccumulated = Random.Range(0f, 100f);
			}
		}

		void Update()
		{
			var delta = Time.deltaTime;

			if (inUI)
			{
				delta = Time.unscaledDeltaTime;
			}

			timeAccumulated += delta;

			// The factor runs from 1−amplitude to 1+amplitude and shrinks first: amplitude 0.1
			// gives 0.9 to 1.1. The Range attribute keeps inspector values from making it
			// negative.
			target.localScale = neutralScale * (1 - Mathf.Sin(timeAccumulated * Mathf.PI / 180 * 360 * period) * amplitude);
		}
	}
}
