// Stand-in for Steamworks (the Facepunch.Steamworks API): the sign-in and store service. Plain: Steam
// is never running here, so SteamClient.Init fails the way it does without Steam and no call succeeds.
using System;

namespace Steamworks
{
	public static class SteamClient
	{
		/// <summary>Logs and throws, as it does when Steam is not running.</summary>
		public static void Init(uint appid, bool asyncCallbacks = true)
		{
			UnityEngine.Debug.LogWarning("Steamworks: Steam is not running, the client did not start (app " + appid + ")");
			throw new Exception("Steam is not running");
		}

		public static void RunCallbacks() { }

		public static void Shutdown() { }
	}

	public static class SteamFriends
	{
		/// <summary>Never raised: there is no overlay. Subscribers are dropped with the engine's reset.</summary>
#pragma warning disable CS0067, CS0414
		public static event Action<bool> OnGameOverlayActivated;
#pragma warning restore CS0067, CS0414

		static SteamFriends() { UnityEngine.StandIn.Engine.OnReset += () => OnGameOverlayActivated = null; }
	}

	public static class SteamUtils
	{
		public static bool IsOverlayEnabled { get { return false; } }
	}

	public static class SteamScreenshots
	{
		/// <summary>Takes nothing: there is no client to take it.</summary>
		public static void TriggerScreenshot() { }
	}
}
