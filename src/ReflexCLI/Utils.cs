using System;
using System.Collections.Generic;

namespace ReflexCLI
{
    public static class Utils
    {
        /// <summary>
        /// The scene objects of the given type (a Component type or GameObject), inactive ones
        /// included only when asked.
        /// </summary>
        public static List<UnityEngine.Object> FindObjectsOfType(Type type, bool includeInactive)
        {
            return new List<UnityEngine.Object>(UnityEngine.Object.FindObjectsOfType(type, includeInactive));
        }
    }
}
