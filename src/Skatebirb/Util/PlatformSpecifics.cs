using Skatebirb.Managers;

namespace Skatebirb.Util
{
	/// <summary>
	/// Tells which platform the game is running on.
	/// </summary>
	public static class PlatformSpecifics
	{
		/// <summary>
		/// Always Desktop: this build runs as a desktop program (Steam store), with no console
		/// platform layer.
		/// </summary>
		public static LoadingManager.PossiblePlatforms Platform
		{
			get { return LoadingManager.PossiblePlatforms.Desktop; }
		}
	}
}
