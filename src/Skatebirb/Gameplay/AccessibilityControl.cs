using Skatebirb.Managers;

namespace Skatebirb.Gameplay
{
	/// <summary>
	/// Gameplay assists and cheats as the skating code reads them. Every value lives in an
	/// OptionsManager option, so it is saved with the other options and the options menu and
	/// cheat codes see the same state.
	/// </summary>
	public static class AccessibilityControl
	{
		public static bool SuperPushEnabled
		{
			get { return OptionsManager.Cheats_SuperPush; }
		}

		public static bool BalanceEnabled
		{
			get { return OptionsManager.BalanceEnabled; }
		}

		/// <summary>
		/// 0 is the easiest and 1 the hardest; the callers lerp their thresholds by it.
		/// </summary>
		public static float BailDifficulty
		{
			get { return OptionsManager.BailDifficulty; }
		}

		/// <summary>
		/// 0 to 1; scales how much the balance wobbles.
		/// </summary>
		public static float BalanceDifficulty
		{
			get { return OptionsManager.BalanceDifficulty; }
		}

		/// <summary>
		/// The three cheat toggles flip their option; CheatWindow reads it straight after to show
		/// ON or OFF.
		/// </summary>
		public static void ToggleSuperPush()
		{
			OptionsManager.Cheats_SuperPush = !OptionsManager.Cheats_SuperPush;
		}

		public static void StickyWheels()
		{
			OptionsManager.Cheats_StickyWheels = !OptionsManager.Cheats_StickyWheels;
		}

		public static void CyclingTeleport()
		{
			OptionsManager.Cheats_CyclingTeleport = !OptionsManager.Cheats_CyclingTeleport;
		}
	}
}
