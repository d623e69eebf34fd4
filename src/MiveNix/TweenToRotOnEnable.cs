/*
 * Each enable starts a DOTween rotation of target to the Euler angles in targetRot over duration
 * seconds with easeType, in local or world space. Only one tween is tracked: the previous one is
 * killed first, and a kill callback clears the reference.
 */
using UnityEngine;
using DG.Tweening;

namespace MiveNix
{
	public class TweenToRotOnEnable : MonoBehaviour
	{
		[Header("References")]
		[Tooltip("The target transform to tween")]
		[SerializeField]
		protected Transform target;

		[Header("Tween Arguments")]
		[SerializeField]
		protected Vector3 targetRot;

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

			// start with a clean local rot (we prefer speed convenience over flexibility whatevs)
			if (zeroOnEnable)
			{
				// Resets the local rotation to identity, so each enable rotates from the parent's
				// orientation.
				target.localRotation = Quaternion.identity;
			}

			// create new tween
			if (localSpace)
			{
				activeTween = target.DOLocalRotate(targetRot, duration);
			}
			else
			{
				activeTween = target.DORotate(targetRot, duration);
			}

			// set ease
			activeTween.SetEase(easeType).OnKill(()=>
			{
				// Clearing the field here means the next enable won't call Kill on a tween that
				// has already been killed.
				activeTween = null;
			});
		}
	}
}
