/*
 * Rocks a transform about rotAxis around the local rotation captured on enable, by a sine of
 * accumulated time. With inUI set it uses unscaled time.
 */
using UnityEngine;

namespace MiveNix
{
	public class ApplyCyclicRot : MonoBehaviour
	{
		public Transform target;
		public float amplitude = 1;
		public float period = 1;
		public Vector3 rotAxis = Vector3.forward;
		public bool randomStart;
		public bool inUI = false;
		protected Quaternion neutralRot;
		protected float timeAccumulated = 0;

		private void OnEnable()
		{
			if (target == null)
			{
				target = gameObject.transform;
			}

			neutralRot = target.localRotation;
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

			// AngleAxis takes degrees, so amplitude 10 swings ±10°. The sine argument is
			// 2π·period·t, which makes period the number of cycles per second.
			target.localRotation = neutralRot * Quaternion.AngleAxis((Mathf.Sin(timeAccumulated * Mathf.PI / 180 * 360 * period) * amplitude), rotAxis);
		}
	}
}
