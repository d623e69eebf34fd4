using UnityEngine;
using Skatebirb.Util;

namespace Skatebirb.Gameplay
{
	/// <summary>
	/// A trigger that only reports the player: IsBlocked() is true while the player's board or
	/// its rider is inside.
	/// </summary>
	public class PlayerTrigger : MiveNix.ReportingTrigger
	{
		protected override bool ShouldIgnoreObject(GameObject newObj)
		{
			ISkateboardGateway player = ImportantStuff.PlayerSkateboard;
			if (player == null || newObj == null)
			{
				return true;
			}

			ISkateboardGateway board = newObj.GetComponentInParent<SkateboardGateway>();
			if (board == null)
			{
				Skater skater = newObj.GetComponentInParent<Skater>();
				if (skater != null)
				{
					board = skater.OurSkateboard;
				}
			}

			return board != player;
		}
	}
}
