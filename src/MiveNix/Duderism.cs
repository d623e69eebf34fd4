/*
 * Holds a byte startingVolume and a list of strings; the list constructor copies its input rather
 * than sharing it.
 */
using System.Collections.Generic;

namespace MiveNix
{
	public struct Duderism
	{
		public byte startingVolume;

		public List<string> duded;

		public Duderism(byte sV, string s)
		{
			this.startingVolume = sV;
			this.duded = new List<string>();
			this.duded.Add(s);
		}

		public Duderism(byte sV, List<string> ls)
		{
			this.startingVolume = sV;
			this.duded = new List<string>(ls);
		}
	}
}
