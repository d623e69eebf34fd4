// Stand-in for the Unity engine (UnityEngine.StandIn): list operations by reference. UnityEngine.Object's
// Equals treats two destroyed objects as equal (as Unity's does), so the engine's own lists of objects
// must not rely on it.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class RefList
    {
        internal static int IndexOfRef<T>(this List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }
        internal static bool RemoveRef<T>(this List<T> list, T item) where T : class
        {
            int i = list.IndexOfRef(item);
            if (i < 0) return false;
            list.RemoveAt(i);
            return true;
        }
        internal static bool ContainsRef<T>(this List<T> list, T item) where T : class => list.IndexOfRef(item) >= 0;
    }
}
