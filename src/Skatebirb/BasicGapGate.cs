using Skatebirb.Gameplay;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Skatebirb.Managers;

namespace Skatebirb
{
	// A gate zone you pass through to complete a gap in the gap gate checklist. Has all the specific functionality gaps need in order to work.
	public class BasicGapGate : GapGateZone
	{
		/// <summary>
		/// Any board counts for this gate, so every entry calls the mission manager.
		/// </summary>
		protected override bool IsGateTriggeredBy(ISkateboardGateway triggeringBoard)
		{
			base.IsGateTriggeredBy(triggeringBoard);
			return true;
		}
	}
}
