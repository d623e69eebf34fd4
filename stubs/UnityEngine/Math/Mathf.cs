// Stand-in for the Unity engine (UnityEngine): Mathf, float math helpers with Unity's conventions (degrees where Unity uses degrees).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Infinity#")] public const float Infinity = float.PositiveInfinity;
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.NegativeInfinity#")] public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Tan(float f) => (float)Math.Tan(f);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Asin(float)#")] public static float Asin(float f) => (float)Math.Asin(f);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Acos(float)#")] public static float Acos(float f) => (float)Math.Acos(f);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Atan(float)#")] public static float Atan(float f) => (float)Math.Atan(f);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Atan2(float,float)#")] public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Abs(float f) => Math.Abs(f);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Abs(int)#")] public static int Abs(int value) => Math.Abs(value);
		public static float Min(float a, float b) => a < b ? a : b;
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Min(float[])#")] public static float Min(params float[] values) { if (values.Length == 0) return 0f; float m = values[0]; for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i]; return m; }
		public static int Min(int a, int b) => a < b ? a : b;
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Min(int[])#")] public static int Min(params int[] values) { if (values.Length == 0) return 0; int m = values[0]; for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i]; return m; }
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Max(params float[] values) { if (values.Length == 0) return 0f; float m = values[0]; for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i]; return m; }
		public static int Max(int a, int b) => a > b ? a : b;
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Max(int[])#")] public static int Max(params int[] values) { if (values.Length == 0) return 0; int m = values[0]; for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i]; return m; }
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Exp(float)#")] public static float Exp(float power) => (float)Math.Exp(power);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Log(float,float)#")] public static float Log(float f, float p) => (float)Math.Log(f, p);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Log(float)#")] public static float Log(float f) => (float)Math.Log(f);
		public static float Log10(float f) => (float)Math.Log10(f);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Ceil(float)#")] public static float Ceil(float f) => (float)Math.Ceiling(f);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Floor(float)#")] public static float Floor(float f) => (float)Math.Floor(f);
		public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.CeilToInt(float)#")] public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.FloorToInt(float)#")] public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);
		public static int Clamp(int value, int min, int max) => value < min ? min : (value > max ? max : value);
		public static float Clamp01(float value) => value < 0f ? 0f : (value > 1f ? 1f : value);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.LerpUnclamped(float,float,float)#")] public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.LerpAngle(float,float,float)#")] public static float LerpAngle(float a, float b, float t)
		{
			float delta = Repeat(b - a, 360f);
			if (delta > 180f) delta -= 360f;
			return a + delta * Clamp01(t);
		}
		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta) return target;
			return current + Sign(target - current) * maxDelta;
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.MoveTowardsAngle(float,float,float)#")] public static float MoveTowardsAngle(float current, float target, float maxDelta)
		{
			float delta = DeltaAngle(current, target);
			if (-maxDelta < delta && delta < maxDelta) return target;
			target = current + delta;
			return MoveTowards(current, target, maxDelta);
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.SmoothStep(float,float,float)#")] public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Approximately(float,float)#")] public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Repeat(float,float)#")] public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.PingPong(float,float)#")] public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - Math.Abs(t - length);
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.InverseLerp(float,float,float)#")] public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.DeltaAngle(float,float)#")] public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360f);
			if (delta > 180f) delta -= 360f;
			return delta;
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.SmoothDamp(float,float,float,float,float,float)#")] public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			// Critically damped spring (closed-form approximation of exp), speed-limited.
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float originalTo = target;
			float maxChange = maxSpeed * smoothTime;
			change = Clamp(change, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (originalTo - current > 0f == output > originalTo)
			{
				output = originalTo;
				currentVelocity = (output - originalTo) / deltaTime;
			}
			return output;
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.SmoothDamp(float,float,float,float,float)#")] public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed) => SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.SmoothDamp(float,float,float,float)#")] public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) => SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.SmoothDampAngle(float,float,float,float,float,float)#")] public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			target = current + DeltaAngle(current, target);
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, deltaTime);
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.SmoothDampAngle(float,float,float,float)#")] public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime) => SmoothDampAngle(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.IsPowerOfTwo(int)#")] public static bool IsPowerOfTwo(int value) => value > 0 && (value & (value - 1)) == 0;
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.NextPowerOfTwo(int)#")] public static int NextPowerOfTwo(int value) { int p = 1; while (p < value) p <<= 1; return p; }
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.PerlinNoise(float,float)#")] public static float PerlinNoise(float x, float y)
		{
			// Classic 2D gradient noise mapped to roughly 0..1.
			int xi = FloorToInt(x), yi = FloorToInt(y);
			float xf = x - xi, yf = y - yi;
			float u = xf * xf * (3f - 2f * xf), v = yf * yf * (3f - 2f * yf);
			float n00 = Grad(Hash(xi, yi), xf, yf), n10 = Grad(Hash(xi + 1, yi), xf - 1f, yf);
			float n01 = Grad(Hash(xi, yi + 1), xf, yf - 1f), n11 = Grad(Hash(xi + 1, yi + 1), xf - 1f, yf - 1f);
			float n = LerpUnclamped(LerpUnclamped(n00, n10, u), LerpUnclamped(n01, n11, u), v);
			return Clamp01(n * 0.5f + 0.5f);
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Hash(int,int)#")] static int Hash(int x, int y) { unchecked { uint h = (uint)x * 374761393u + (uint)y * 668265263u; h = (h ^ (h >> 13)) * 1274126177u; return (int)(h ^ (h >> 16)); } }
		[System.Obsolete("TRIM#UnityEngine/Math/Mathf.cs|UnityEngine.Mathf.Grad(int,float,float)#")] static float Grad(int h, float x, float y) { switch (h & 3) { case 0: return x + y; case 1: return -x + y; case 2: return x - y; default: return -x - y; } }
	}
}
