/*
 * Bobs a transform along driftAxis around the local position captured on enable, following a sine
 * of accumulated time. With inUI set it uses unscaled time, so it keeps moving when timeScale is
 * zero.
 */
using UnityEngine;

namespace MiveNix
{
	public class ApplyCyclicPosDrift : MonoBehaviour
	{
		public Transform target;
		public float amplitude = 1;
		public float period = 1;
		public Vector3 driftAxis = Vector3.up;
		public bool randomStart;
		public bool inUI = false;
		protected Vector3 neutralPos;
		protected float timeAccumulated = 0;

		private void OnEnable()
		{
			if (target == null)
			{
				target = gameObject.transform;
			}

			neutralPos = target.localPosition;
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

			// The sine argument works out to 2π·period·t, so period counts cycles per second:
			// period 2 gives two full swings each second, each reaching ±amplitude along
			// driftAxis.
			target.localPosition = neutralPos + driftAxis * Mathf.Sin(timeAccumulated * Mathf.PI / 180 * 360 * period) * amplitude;
		}
	}
}
