/*
 * Sets the inherited switch every frame from presence in a region. With twiddleRegion assigned, it
 * is on while that trigger reports blocked; otherwise it is on while a count of trigger enters
 * minus exits is above zero.
 */
using UnityEngine;

namespace MiveNix
{
public class TwiddlerRegion : Twiddler
{
	[Header("References")]
	[Tooltip("(Optional) When something is in the region, switch goes to on, if region is empty, switch goes to off. Otherwise, we listen for normal Trigger calls.")]
	public ReportingTrigger twiddleRegion;

	private int unreliableState;
	private float lastTwiddledAt;
	private const float StateResetTimeout = 1.0f;


	protected override void Update()
	{
		base.Update();
		if (twiddleRegion != null)
		{
			if (twiddleRegion.IsBlocked())
			{
				Twiddle(true);
			}
			else
			{
				Twiddle(false);
			}
		}
		else
		{
			Twiddle(unreliableState > 0);
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		unreliableState++;
		// If the last enter or exit was more than a second ago, the count is resynced to 1, so a
		// count thrown off by missed events recovers.
		if (lastTwiddledAt + StateResetTimeout < Time.timeSinceLevelLoad)
		{
			unreliableState = 1;
		}
		lastTwiddledAt = Time.timeSinceLevelLoad;
	}

	public void OnTriggerExit(Collider other)
	{
		unreliableState--;
		// Same resync as on enter, but to 0 for an empty region.
		if (lastTwiddledAt + StateResetTimeout < Time.timeSinceLevelLoad)
		{
			unreliableState = 0;
		}
		lastTwiddledAt = Time.timeSinceLevelLoad;
	}
}
}
