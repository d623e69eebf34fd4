/*
 * Spawns one endless particle effect of particleType, attached to this transform, through
 * ParticlesManager.EmitForeverParticles. Every enable or disable forgets the previous effect, so
 * the next Update spawns a fresh one.
 */
using UnityEngine;
using Skatebirb.Util;
using Skatebirb.Managers;

namespace Skatebirb.FX
{
	public class FollowingParticleSpawner : MonoBehaviour
	{
		public Vector3 offsetPos = Vector3.zero;
		public Quaternion offsetRot = Quaternion.identity;

		public float specificDespawnTime = 0.0f;

		public ParticlesManager.Particles particleType;

		// spawned
		protected Transform spawnedParticle;

		public void Update()
		{
			// if we've spawned, do nothing
			if(spawnedParticle != null)
			{
				return;
			}

			// if we haven't spawned yet, do so
			if(spawnedParticle == null && particleType != ParticlesManager.Particles.Invalid)
			{
				// Spawning happens in Update rather than OnEnable. While the manager returns null,
				// it is retried every frame.
				spawnedParticle	= ParticlesManager.EmitForeverParticles(particleType, offsetPos, offsetRot, transform, specificDespawnTime);
			}
		}

		public virtual void OnEnable()
		{
			spawnedParticle = null;
		}

		/// <summary>
		/// Clears the reference only; the spawned effect is not despawned here.
		/// </summary>
		public virtual void OnDisable()
		{
			spawnedParticle = null;
		}
	}
}
