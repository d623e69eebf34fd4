/*
 * Gap gates that also trigger on trick state: one on a named trick, the other on the category of
 * the trick now playing. The base class's own trigger check always runs first.
 */
using UnityEngine;
using Skatebirb;
using Skatebirb.SkateControl;
using Skatebirb.Util;

namespace Skatebirb
{
	public class TrickGapGate : ContinuousGapGateZone
	{
		public string trickName;

		protected override bool IsGateTriggeredBy(ISkateboardGateway triggeringBoard)
		{
			if (base.IsGateTriggeredBy(triggeringBoard))
			{
				return true;
			}
			// A board that failed the base check still triggers the gate while the named trick is
			// playing.
			if (triggeringBoard.Trick.IsPlaying(trickName))
			{
				return true;
			}
			return false;
		}
	}

	public class TrickCategoryGapGate : ContinuousGapGateZone
	{
		[SerializeField]
		private PlayTrick.TrickCategory trickCategory = PlayTrick.TrickCategory.Invalid;

		protected override bool IsGateTriggeredBy(ISkateboardGateway triggeringBoard)
		{
			if (base.IsGateTriggeredBy(triggeringBoard))
			{
				return true;
			}
			if (triggeringBoard.Trick.GetPlayingTrickCategory() == trickCategory)
			{
				return true;
			}
			return false;
		}
	}
}
