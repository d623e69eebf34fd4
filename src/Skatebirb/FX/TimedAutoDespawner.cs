using PathologicalGames;
using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.FX
{
	// base for pooled effects that go back to their pool once their despawn timer runs out
	public abstract class TimedAutoDespawner : MonoBehaviour
	{
		// despawn time remaining; subclasses may stretch or cut it
		protected float despawnTimeRemaining = 1.0f;

		// the last time given to SetDespawnTime, restored on each spawn
		private float despawnTime = 1.0f;

		// the pool we were spawned from, if any
		private SpawnPool ourPool;
		private bool despawned;

		public virtual void SetDespawnTime(float newTime)
		{
			despawnTime = newTime;
			despawnTimeRemaining = newTime;
		}

		// peacemeal stuff
		// 
		protected virtual void OnSpawned(SpawnPool ourSpawnPool)
		{
			ourPool = ourSpawnPool;
			despawnTimeRemaining = despawnTime;
			despawned = false;
		}

		protected virtual void OnDespawned(SpawnPool ourSpawnPool)
		{
			despawned = true;
		}

		protected virtual void OnEnable()
		{
			despawned = false;
		}

		// OnUpdate
		// 
		protected virtual void Update()
		{
			if (despawned)
			{
				return;
			}

			// Timescale-immune effects count unscaled time, as their own dt does.
			bool immune = (this is AutoDespawnParticle particle && particle.timescaleImmune) || (this is AutoDespawnMeshFX meshFX && meshFX.timescaleImmune);
			despawnTimeRemaining -= immune ? Time.unscaledDeltaTime : PhysicsManager.GetDeltaTimeFor(gameObject);
			if (despawnTimeRemaining > 0f)
			{
				return;
			}

			// Back to the pool we came from; an effect that was not spawned from a pool is
			// destroyed instead.
			despawned = true;
			if (ourPool != null)
			{
				ourPool.Despawn(transform);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
