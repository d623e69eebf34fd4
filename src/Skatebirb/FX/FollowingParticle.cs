using UnityEngine;
using Skatebirb.Util;
using Skatebirb.Managers;

namespace Skatebirb.FX
{
	public class FollowingParticle : AutoDespawnParticle
	{
		[Tooltip("If non-zero, this particle effect will take this long to despawn after the parent dies")]
		public float specificDespawnTime = 0.0f;

		protected float cachedDespawnTime;
		
		public override void SetDespawnTime(float newTime)
		{
			base.SetDespawnTime(newTime);
			cachedDespawnTime = newTime;
		}

		protected override void Update()
		{
			// if we're still tied to parent, we can keep going
			if(followTrans != null && followTrans.gameObject.activeInHierarchy)
			{
				// While the parent is active, both timers are pinned at the maximum, so emission
				// and despawn never run out.
				emissionTimeRemaining = despawnTimeRemaining = float.MaxValue;
			}
			else if(!MathHelper.IsNearOrUnderZero(emissionTimeRemaining))
			{
				emissionTimeRemaining = MathHelper.FMin;
				// Once the parent is gone or inactive, emission is cut and despawn restarts from
				// the last time given to SetDespawnTime.
				despawnTimeRemaining = cachedDespawnTime;
			}

			// update despawn timer, yield to we are ready to despawn status
			base.Update();
		}
	}
}
