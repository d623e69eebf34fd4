/*
 * Holds a starting volume byte and a list of strings, built either from a single string or from a
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiveNix
{
    public struct Birbism
    {
        public byte startingVolume;
        public List<string> birbed;
        public Birbism(byte sV, string s)
        {
            startingVolume = sV;
            this.birbed = new List<string>();
            this.birbed.Add(s);
        }

        public Birbism(byte sV, List<string> ls)
        {
            startingVolume = sV;
            // The list is copied, so later changes to the caller's list don't reach this value.
            birbed = new List<string>(ls);
        }
    }
}
