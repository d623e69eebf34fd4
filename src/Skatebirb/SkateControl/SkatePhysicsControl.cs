/*
 * Holds two physics flags that are toggled from the console, on a singleton created on first use.
 * Correction starts enabled and bail debugging starts off.
 */
using UnityEngine;
using Rewired;
using ReflexCLI.Attributes;

namespace Skatebirb.SkateControl
{
	[ConsoleCommandClassCustomizer("Physics")]
	public class SkatePhysicsControl
	{
		protected static SkatePhysicsControl _singleton;
		/// <summary>
		/// This class is not a MonoBehaviour, so the instance is built with new on first access
		/// rather than found in a scene.
		/// </summary>
		public static SkatePhysicsControl Singleton
		{
			get
            {
				if (_singleton == null)
                {
					_singleton = new SkatePhysicsControl();
                }
				return _singleton;
            }
		}

		private bool correctionEnabled = true;
		public static bool CorrectionEnabled
        {
            get { return Singleton.correctionEnabled; }
        }

		[ConsoleCommand("")]
		public static void EnableCorrection(bool enabled)
        {
			Singleton.correctionEnabled = enabled;
        }

		private bool bailDebug = false;
		public static bool BailDebug
        {
			get { return Singleton.bailDebug; }
        }

		[ConsoleCommand("")]
		public static void DebugBails(bool enabled)
        {
			Singleton.bailDebug = enabled;
        }

    }
}
