/*
 * Oscillates a UI Image's alpha around the value it had when enabled, following a sine of
 * accumulated time. With timescaleImmune set it uses unscaled time, so it still animates when
 * timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiveNix
{
	public class CyclicAlphaOnImage : MonoBehaviour
	{
		public Image target;
		public float amplitude = 1;
		public float period = 1;

		public bool randomStart;

		public bool timescaleImmune;

		protected float neutralAlpha;
		protected float timeAccumulated = 0;

		/// <summary>
		/// Reset runs when the component is added or reset in the editor, and fills target from an
		/// Image on the same object.
		/// </summary>
		void Reset()
		{
			if (target == null)
			{
				target = gameObject.GetComponent<Image>();
			}
		}

		private void OnEnable()
		{
			if (target == null)
			{
				return;
			}

			neutralAlpha = target.color.a;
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

			var targetColor = target.color;
			// Alpha isn't clamped here: with neutral alpha 1 and amplitude 1 the computed value
			// runs from 0 to 2.
			targetColor.a = neutralAlpha + Mathf.Sin(timeAccumulated * Mathf.PI / 180 * 360 * period) * amplitude;
			target.color = targetColor;
		}
	}
}
