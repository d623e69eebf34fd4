// Stand-in for DOTween (DG.Tweening): tweens that really change their value over game time with their
// ease, then call their callbacks. The tween manager steps every live tween once a frame (after
// LateUpdate, on UnityEngine.StandIn.Engine.LateFrame) by Time.deltaTime, or Time.unscaledDeltaTime
// after SetUpdate(true), times the tween's timeScale. A tween whose target was destroyed is killed.
// Engine.OnReset drops every tween without callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease
	{
		Unset,
		Linear,
		InQuad,
		OutQuad,
		InOutQuad
	}

	public enum RotateMode
	{
		Fast
	}

	public abstract class Tween
	{
		public float timeScale = 1f;

		internal float duration;
		internal float elapsed;
		internal Ease ease = Ease.OutQuad;
		internal bool isIndependentUpdate;
		internal bool started;
		internal bool completed;
		internal bool killed;
		internal TweenCallback onKill;
		internal UnityEngine.Object target;
		internal bool hasTarget;

		/// <summary>Reads the start value (once, when the tween first runs or is completed).</summary>
		internal abstract void Startup();

		/// <summary>Sets the value at eased position t (0 = start, 1 = end).</summary>
		internal abstract void Apply(float t);

		internal bool TargetLost { get { return hasTarget && target == null; } }

		internal void Goto(float time)
		{
			if (!started)
			{
				started = true;
				Startup();
			}
			elapsed = time;
			float t = duration > 0f ? System.Math.Min(1f, System.Math.Max(0f, elapsed / duration)) : 1f;
			Apply(Easing.Evaluate(ease, t));
		}

		internal void Finish()
		{
			if (killed || completed)
				return;
			if (!TargetLost)
				Goto(duration);
			completed = true;
			DoKill();
		}

		internal void DoKill()
		{
			if (killed)
				return;
			killed = true;
			TweenManager.Remove(this);
			if (onKill != null)
				onKill();
		}
	}

	public abstract class Tweener : Tween
	{
	}

	/// <summary>A tween of one value of type T between a start and an end, through setter.</summary>
	internal sealed class ValueTweener<T> : Tweener
	{
		readonly Func<T> getStart;
		readonly Func<T, T, float, T> lerp;
		readonly Action<T> setter;
		readonly T end;
		T start;

		internal ValueTweener(Func<T> getStart, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp, UnityEngine.Object target)
		{
			this.getStart = getStart;
			this.setter = setter;
			this.end = end;
			this.duration = duration;
			this.lerp = lerp;
			this.target = target;
			hasTarget = !ReferenceEquals(target, null);
			TweenManager.Add(this);
		}

		internal override void Startup() { start = getStart(); }

		internal override void Apply(float t) { setter(lerp(start, end, t)); }
	}

	internal static class Easing
	{
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InQuad: return t * t;
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				default: return 1f - (1f - t) * (1f - t); // OutQuad, DOTween's default ease
			}
		}
	}

	/// <summary>Steps the live tweens each frame.</summary>
	internal static class TweenManager
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static bool subscribed;

		internal static void Add(Tween tween)
		{
			if (!subscribed)
			{
				subscribed = true;
				Engine.LateFrame += Step;
				Engine.OnReset += () => tweens.Clear();
			}
			tweens.Add(tween);
		}

		internal static void Remove(Tween tween) { tweens.Remove(tween); }

		static void Step()
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (tween.killed)
					continue;
				if (tween.TargetLost)
				{
					tween.DoKill();
					continue;
				}
				float dt = (tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * tween.timeScale;
				tween.Goto(tween.elapsed + dt);
				if (tween.elapsed >= tween.duration)
					tween.Finish();
			}
		}
	}
}
