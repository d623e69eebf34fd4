/*
 * Each enable starts a DOTween move of target to targetPos over duration seconds with easeType, in
 * local or world space. Only one tween is tracked: the previous one is killed first, and a kill
 * callback clears the reference.
 */
using UnityEngine;
using DG.Tweening;

namespace MiveNix
{
	public class TweenToPosOnEnable : MonoBehaviour
	{
		[Header("References")]
		[Tooltip("The target transform to tween")]
		[SerializeField]
		protected Transform target;

		[Header("Tween Arguments")]
		[SerializeField]
		protected Vector3 targetPos;

		[SerializeField]
		protected float duration;

		[Header("Tweaks")]
		[Tooltip("If true, zeros the local position before starting the tween (prevents drifting)")]
		[SerializeField]
		protected bool zeroOnEnable = true;

		[SerializeField]
		protected bool localSpace = true;

		[SerializeField]
		protected Ease easeType = Ease.InOutQuad;

		private Tween activeTween;

		private void Reset()
		{
			if (target == null)
			{
				target = gameObject.transform;
			}
		}

		private void OnEnable()
		{
			// kill existing tween
			if (activeTween != null)
			{
				activeTween.Kill();
				activeTween = null;
			}

			// start with a clean local pos (we prefer speed convenience over flexibility whatevs)
			if (zeroOnEnable)
			{
				// This resets only the local position, even when localSpace is false, so each
				// enable moves from the parent's origin.
				target.localPosition = Vector3.zero;
			}

			// create new tween
			if (localSpace)
			{
				activeTween = target.DOLocalMove(targetPos, duration);
			}
			else
			{
				activeTween = target.DOMove(targetPos, duration);
			}

			// set ease
			activeTween.SetEase(easeType).OnKill(()=>
			{
				// Clearing the field here stops the next OnEnable from calling Kill on a tween
				// that has already been killed.
				activeTween = null;
			});
		}
	}
}
