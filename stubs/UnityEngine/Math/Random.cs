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
	}
}
