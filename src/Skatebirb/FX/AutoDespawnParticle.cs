/*
 * Keeps a pooled particle system emitting for a set time, optionally pinned to a moving transform.
 * It then stops emission and leaves the inherited TimedAutoDespawner countdown to remove the
 * effect. OnSpawned clears follow state, and SetEmissionTime and SetFollowing configure the
 * instance afterwards. Each Update follows the target and counts down emission. When emission
 * ends, Update turns emission off and can replace the despawn timer with specificSettleTime.
 */
using PathologicalGames;
using UnityEngine;
using Skatebirb.Util;
using Skatebirb.Managers;

namespace Skatebirb.FX
{
	// A derived version of the base particle system for auto-despawning particles
	public class AutoDespawnParticle : TimedAutoDespawner
	{
		/// <summary>
		/// Unity calls Reset in the editor when the component is added or reset; this fills
		/// particleRef from the same GameObject.
		/// </summary>
		protected void Reset()
		{
			// get references if own gameobject
			if(particleRef == null)	particleRef = gameObject.GetComponent<ParticleSystem>();
		}
		
		[Header("References")]

		// the particle we will behave according to
		public ParticleSystem particleRef;
		
		[Header("Particle Tweaks")]

		[Tooltip("If non-zero, this particle effect ALWAYS lasts precisely this long")]
		public float specificEmissionTime = 0.0f;

		[Tooltip("If non-zero, this particle effect takes precisely this long to settle to an invisible state post-emission")]
		public float specificSettleTime = 0.0f;

		[Tooltip("If true, particle is unaffected by slow-mo")]
		public bool timescaleImmune = false;

		// emission time remaining
		protected float emissionTimeRemaining = 1.0f;

		// follow mode
		protected Transform followTrans;
		protected Vector3 relOffset = Vector3.zero;
		protected Quaternion relRotation = Quaternion.identity;
		protected bool hadFollowTrans = false;

		// set simple stuff
		// 
		public void SetEmissionTime(float newTime)
		{
			// A non-zero specificEmissionTime wins over the caller's value. The despawn timer is
			// left untouched here.
			if(!MathHelper.IsNearZero(specificEmissionTime))
			{
				newTime = specificEmissionTime;
			}
			emissionTimeRemaining	= newTime;
		}

		public void SetFollowing(Transform followThis, Vector3 relativeOffset, Quaternion relativeRotation)
		{
			followTrans = followThis;
			if(followTrans == null)
			{
				hadFollowTrans = false;
				return;
			}
			relOffset = relativeOffset;
			relRotation = relativeRotation;

			hadFollowTrans = true;
			UpdateTransformToFollowed();
		}

		// peacemeal stuff
		// 
		protected override void OnSpawned(SpawnPool ourSpawnPool)
		{
			followTrans = null;
			relOffset = Vector3.zero;
			relRotation = Quaternion.identity;
			hadFollowTrans = false;
			base.OnSpawned(ourSpawnPool);
		}

		/// <summary>
		/// Turns emission back on at every enable, since Update switches it off when emission time
		/// ends. Without particleRef, the base OnEnable is skipped as well.
		/// </summary>
		protected override void OnEnable()
		{
			if(particleRef == null)
				return;
			particleRef.EnableEmission(true);
			base.OnEnable();
		}

		// OnUpdate
		// 
		protected override void Update()
		{
			if(particleRef == null)
			{
				return;
			}

			// get delta time; or unscaled time, if necessary
			float dt = PhysicsManager.GetDeltaTimeFor(gameObject);
			if(timescaleImmune)
			{
				var m = particleRef.main;
				// Scaling simulation speed by the inverse of Time.timeScale cancels slow-mo inside
				// the particle simulation, e.g. timeScale 0.25 gives speed 4.
				m.simulationSpeed = 1f / Time.timeScale;
				dt = Time.unscaledDeltaTime;
			}

			if(emissionTimeRemaining > 0f)
			{
				// A followed target that was lost or deactivated ends emission on this frame.
				if(!UpdateTransformToFollowed() && hadFollowTrans)
				{
					emissionTimeRemaining = MathHelper.FMin;
				}
				emissionTimeRemaining -= dt;
				if(emissionTimeRemaining <= 0f)
				{
					particleRef.EnableEmission(false);
					// With a settle time set, the despawn countdown restarts from it, giving
					// particles already in flight that long. Otherwise the base timer's remaining
					// time stands.
					if(!MathHelper.IsNearZero(specificSettleTime))
					{
						despawnTimeRemaining = specificSettleTime;
					}
				}
			}

			// update despawn timer, yield to we are ready to despawn status
			base.Update();
		}

		// helper stuff
		// 
		protected bool UpdateTransformToFollowed()
		{
			if(followTrans != null && followTrans.gameObject.activeInHierarchy)
			{
				gameObject.transform.position = followTrans.position + (followTrans.rotation * relOffset);
				gameObject.transform.rotation = followTrans.rotation * relRotation;
				return true;
			}
			return false;
		}
	}
}
