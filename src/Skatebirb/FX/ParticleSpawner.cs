/*
 * Fires one particle effect of particleType through ParticlesManager.EmitParticles. It passes the
 * offsets, the optional follow target and the emission and despawn overrides. spawnedParticle is
 * never cleared here, so it spawns again only while the returned Transform compares equal to null.
 */
using UnityEngine;
using Skatebirb.Util;
using Skatebirb.Managers;

namespace Skatebirb.FX
{
	public class ParticleSpawner : MonoBehaviour
	{
		[Header("Type")]
		public ParticlesManager.Particles particleType;
		/// <summary>
		/// Optional transform handed to the manager as the effect's follow target; it may be null.
		/// </summary>
		public Transform isFollowing = null;

		[Header("Emission")]
		public float specificEmissionTime = 0.0f;
		public float specificDespawnTime = 0.0f;
		public Vector3 offsetPos = Vector3.zero;
		public Quaternion offsetRot = Quaternion.identity;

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
				spawnedParticle	= ParticlesManager.EmitParticles(particleType, offsetPos, offsetRot, isFollowing, 
					specificEmissionTime, specificDespawnTime);
			}
		}
	}
}
