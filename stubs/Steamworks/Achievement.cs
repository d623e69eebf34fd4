// Stand-in for Steamworks (the Facepunch.Steamworks API): an achievement by name. Plain: Steam is never
// running, so triggering one never succeeds.
namespace Steamworks.Data
{
	public struct Achievement
	{
		readonly string name;

		public Achievement(string name) { this.name = name; }

		/// <summary>Returns false: nothing is unlocked without a running client.</summary>
		public bool Trigger(bool apply = true) { return false; }
	}
}
