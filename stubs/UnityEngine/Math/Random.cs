// Stand-in for the Unity engine (UnityEngine): Random, a seedable xorshift128 generator (same seed, same sequence).
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			internal uint s0, s1, s2, s3;
		}

		static State current;

		static Random()
		{
			InitState(0);
			UnityEngine.StandIn.Engine.OnReset += () => InitState(0);
		}

		/// <summary>Seeds the generator; the same seed gives the same sequence.</summary>
		public static void InitState(int seed)
		{
			// Spread the seed over the four words with a multiplicative LCG (never all zero).
			uint s = unchecked((uint)seed);
			current.s0 = s;
			current.s1 = unchecked(s * 1812433253u + 1u);
			current.s2 = unchecked(current.s1 * 1812433253u + 1u);
			current.s3 = unchecked(current.s2 * 1812433253u + 1u);
			if ((current.s0 | current.s1 | current.s2 | current.s3) == 0) current.s3 = 1;
		}

		[System.Obsolete("TRIM#UnityEngine/Math/Random.cs|UnityEngine.Random.state#")] public static State state { get => current; set => current = value; }

		static uint NextUInt()
		{
			uint t = current.s0 ^ (current.s0 << 11);
			current.s0 = current.s1; current.s1 = current.s2; current.s2 = current.s3;
			current.s3 = current.s3 ^ (current.s3 >> 19) ^ t ^ (t >> 8);
			return current.s3;
		}

		/// <summary>A float in 0..1, both ends inclusive.</summary>
		public static float value => (NextUInt() & 0x7FFFFFu) / 8388607f;

		/// <summary>A float between min and max, both inclusive.</summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		/// <summary>An int from min (inclusive) to max (exclusive); min when they are equal.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(NextUInt() % (uint)((long)maxExclusive - minInclusive)));
			if (minInclusive > maxExclusive) return (int)(minInclusive - (long)(NextUInt() % (uint)((long)minInclusive - maxExclusive)));
			return minInclusive;
		}

		[System.Obsolete("TRIM#UnityEngine/Math/Random.cs|UnityEngine.Random.onUnitSphere#")] public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float t = Range(0f, Mathf.PI * 2f);
				float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * (float)Math.Cos(t), r * (float)Math.Sin(t), z);
			}
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Random.cs|UnityEngine.Random.insideUnitSphere#")] public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
		[System.Obsolete("TRIM#UnityEngine/Math/Random.cs|UnityEngine.Random.insideUnitCircle#")] public static Vector2 insideUnitCircle
		{
			get
			{
				float t = Range(0f, Mathf.PI * 2f);
				float r = (float)Math.Sqrt(value);
				return new Vector2(r * (float)Math.Cos(t), r * (float)Math.Sin(t));
			}
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Random.cs|UnityEngine.Random.rotation#")] public static Quaternion rotation => rotationUniform;
		[System.Obsolete("TRIM#UnityEngine/Math/Random.cs|UnityEngine.Random.rotationUniform#")] public static Quaternion rotationUniform
		{
			get
			{
				float u1 = value, u2 = Range(0f, Mathf.PI * 2f), u3 = Range(0f, Mathf.PI * 2f);
				float a = (float)Math.Sqrt(1f - u1), b = (float)Math.Sqrt(u1);
				return new Quaternion(a * (float)Math.Sin(u2), a * (float)Math.Cos(u2), b * (float)Math.Sin(u3), b * (float)Math.Cos(u3));
			}
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Random.cs|UnityEngine.Random.ColorHSV()#")] public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
		[System.Obsolete("TRIM#UnityEngine/Math/Random.cs|UnityEngine.Random.ColorHSV(float,float,float,float,float,float,float,float)#")] public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
		{
			Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
			c.a = Mathf.Lerp(alphaMin, alphaMax, value);
			return c;
		}
	}
}
