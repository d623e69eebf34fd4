// Stand-in for DOTween (DG.Tweening): creating tweens (DOTween.To, the Transform shortcuts), their
// settings and their controls. See Tween.cs for how they run.
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		/// <summary>A tween of a value that lives only in the setter, from startValue to endValue.</summary>
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return new ValueTweener<float>(() => startValue, v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t, null);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return new ValueTweener<Vector3>(() => target.position, v => target.position = Snap(v, snapping), endValue, duration, LerpVector, target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return new ValueTweener<Vector3>(() => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, LerpVector, target);
		}

		/// <summary>Turns to the Euler angles endValue (degrees) by the shortest way.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new ValueTweener<Quaternion>(() => target.rotation, q => target.rotation = q, Quaternion.Euler(endValue), duration, Slerp, target);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new ValueTweener<Quaternion>(() => target.localRotation, q => target.localRotation = q, Quaternion.Euler(endValue), duration, Slerp, target);
		}

		static Vector3 LerpVector(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		static Vector3 Snap(Vector3 v, bool snapping)
		{
			return snapping ? new Vector3((float)System.Math.Round(v.x), (float)System.Math.Round(v.y), (float)System.Math.Round(v.z)) : v;
		}

		/// <summary>Spherical interpolation along the shorter arc.</summary>
		static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa, wb;
			if (dot > 0.9995f)
			{
				wa = 1f - t;
				wb = t;
			}
			else
			{
				float angle = (float)System.Math.Acos(dot);
				float sin = (float)System.Math.Sin(angle);
				wa = (float)System.Math.Sin((1f - t) * angle) / sin;
				wb = (float)System.Math.Sin(t * angle) / sin;
			}
			var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float len = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return len > 0f ? new Quaternion(q.x / len, q.y / len, q.z / len, q.w / len) : b;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null)
				t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
			return t;
		}

		/// <summary>isIndependentUpdate: run on unscaled time, whatever Time.timeScale is.</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			if (t != null)
				t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		/// <summary>Called once when the tween is killed (by Kill, by completing, or when its target is destroyed).</summary>
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
				t.onKill = action;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static bool IsComplete(this Tween t)
		{
			return t != null && t.completed;
		}

		/// <summary>Jumps to the end value and kills the tween.</summary>
		public static void Complete(this Tween t)
		{
			if (t != null)
				t.Finish();
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null)
				return;
			if (complete)
				t.Finish();
			else
				t.DoKill();
		}
	}
}
