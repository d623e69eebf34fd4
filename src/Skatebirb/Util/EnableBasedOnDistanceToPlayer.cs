using UnityEngine;
using UnityEngine.UI;
using Skatebirb.Managers;

namespace Skatebirb.Util
{	
	/// Enables or disables objects depending on the distance to the player's rider.
	public class EnableBasedOnDistanceToPlayer : EnableBasedOnDistanceTo
	{
		/// <summary>
		/// The target is re-read every frame, so a respawned rider is picked up. Without a rider,
		/// Update does nothing.
		/// </summary>
		protected override void Update()
		{
			if (ImportantStuff.PlayerSkateboard == null)
			{
				distanceTo = null;
			}
			else
			{
				if (ImportantStuff.PlayerSkateboard.Rider == null)
				{
					distanceTo = null;
				}
				else
				{
					distanceTo = ImportantStuff.PlayerSkateboard.Rider.transform;
				}
			}

			base.Update();
		}
	}
}
