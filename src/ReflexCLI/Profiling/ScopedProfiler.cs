/*
 * Disposable struct taking a sample name and an optional target object for use in a using block;
 * its constructors and Dispose run no code.
 */
using System;

using UnityEngine;
using UnityEngine.Profiling;

namespace ReflexCLI.Profiling
{
    public struct ScopedProfiler : IDisposable
    {
        public ScopedProfiler(string name)
        {

        }

        public ScopedProfiler(string name, UnityEngine.Object targetObject)
        {
            
        }

        void IDisposable.Dispose()
        {
            
        }
    }
}
