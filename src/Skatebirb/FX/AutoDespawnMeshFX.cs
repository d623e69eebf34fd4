/*
 * Drives a pooled mesh effect through a visible phase and then an optional fade-out, on top of the
 * despawn countdown inherited from TimedAutoDespawner. OnSpawned clears follow state and sets the
 * fade colour's alpha to 0 when a fade-in is configured, otherwise to 1. After that,
 * SetVisibleTime, SetFollowing and SetTint configure the instance; SetFollowing has to come after
 * spawning, because OnSpawned clears it. Each Update keeps the mesh on its followed transform,
 * raises alpha during fade-in and counts down visible time. When visible time runs out, alpha
 * follows the despawn timer down to zero before the base Update despawns.
 */
using PathologicalGames;
using UnityEngine;
using Skatebirb.Util;
using Skatebirb.Managers;

namespace Skatebirb.FX
{
	public class AutoDespawnMeshFX : TimedAutoDespawner
	{
		[Header("References")]

		[SerializeField]
		protected MeshRenderer meshRef;

		[Tooltip("The name of the Material property we should use to fade in/out, if any")]
		[SerializeField]
		protected string fadeColorName;

		[Tooltip("The name of the Material property we should use to pass-through a tint")]
		[SerializeField]
		protected string tintColorName;

		/// <summary>
		/// Filled lazily from meshRef.material on first spawn or tint. Unity's Renderer.material
		/// returns a per-renderer instance, so colour changes here stay on this renderer.
		/// </summary>
		protected Material materialRef;
		
		[Header("FX Tweaks")]

		[Tooltip("If non-zero, this mesh FX ALWAYS lasts precisely this long")]
		public float specificVisibleTime = 0.0f;

		[Tooltip("If non-zero, this mesh FX takes  this long to fade from an invisible state (if 0.0, we just pop in as opaque at start of FX)")]
		public float fadeInTime = 0.0f;

		[Tooltip("If non-zero, this mesh FX takes precisely this long to fade to an invisible state (if 0.0, we just pop out at the end of FX)")]
		public float fadeOutTime = 0.0f;

		[Tooltip("If true, particle is unaffected by slow-mo")]
		public bool timescaleImmune = false;

		// fx timers
		protected float fadeInTimeRemaining = 1.0f;
		/// <summary>
		/// Counts down the visible phase. Once it is at or below zero, Update switches to the
		/// fade-out branch.
		/// </summary>
		protected float visibleTimeRemaining = 1.0f;

		// follow mode
		protected Transform followTrans;
		protected Vector3 relOffset = Vector3.zero;
		protected Quaternion relRotation = Quaternion.identity;
		protected bool hadFollowTrans = false;

		// set simple stuff
		// 
		public void SetVisibleTime(float newTime)
		{
			// A non-zero specificVisibleTime overrides the caller, e.g. specificVisibleTime 2 with
			// SetVisibleTime(5) gives 2 seconds visible.
			if(!MathHelper.IsNearZero(specificVisibleTime))
			{
				newTime = specificVisibleTime;
			}
			visibleTimeRemaining	= newTime;
			// The despawn timer spans visible time plus fade-out, e.g. 2 + 0.5 = 2.5 seconds.
			SetDespawnTime(newTime + fadeOutTime);
		}

		public void SetFollowing(Transform followThis, Vector3 relativeOffset, Quaternion relativeRotation)
		{
			followTrans = followThis;
			// A null target switches follow mode off, so Update will not cut the effect short for
			// a lost target.
			if(followTrans == null)
			{
				hadFollowTrans = false;
				return;
			}
			relOffset = relativeOffset;
			relRotation = relativeRotation;

			hadFollowTrans = true;
			// Snaps onto the target right away instead of waiting for the next Update.
			UpdateTransformToFollowed();
		}

		public void SetTint(Color newTint)
		{
			if(materialRef == null && meshRef != null)
				materialRef = meshRef.material;
			if(materialRef != null)
			{
				materialRef.SetColor(tintColorName, newTint);
				// With a fade-in configured, alpha is forced back to 0 after tinting, so the
				// fade-in still starts from invisible.
				if(!MathHelper.IsNearZero(fadeInTime))
				{
					Color c = materialRef.GetColor(fadeColorName);
					c.a = 0.0f;
					materialRef.SetColor(fadeColorName, c);
				}
			}		
		}

		// peacemeal stuff
		// 
		protected override void OnSpawned(SpawnPool ourSpawnPool)
		{
			followTrans = null;
			relOffset = Vector3.zero;
			relRotation = Quaternion.identity;
			hadFollowTrans = false;
			// Cleared so Update skips the fade-in branch unless the check below sets it.
			fadeInTimeRemaining = 0.0f;
			if(materialRef == null && meshRef != null)
				materialRef = meshRef.material;
			if(materialRef != null && !MathHelper.IsNearZero(fadeInTime))
			{
				// zero out the alpha of our fade
				fadeInTimeRemaining = fadeInTime;
				Color c = materialRef.GetColor(fadeColorName);
				c.a = 0.0f;
				materialRef.SetColor(fadeColorName, c);
			}
			else if(materialRef != null)
			{
				// no fade-in, so start fully opaque
				Color c = materialRef.GetColor(fadeColorName);
				c.a = 1.0f;
				materialRef.SetColor(fadeColorName, c);
			}
			base.OnSpawned(ourSpawnPool);
		}

		protected override void OnDespawned(SpawnPool ourSpawnPool)
		{
			// Puts the tint back to white, so the next spawn of this pooled instance starts
			// untinted.
			if(materialRef != null && !string.IsNullOrEmpty(tintColorName))
			{
				// return tint to original
				materialRef.SetColor(tintColorName, Color.white);
			}
			base.OnDespawned(ourSpawnPool);
		}

		// OnUpdate
		// 
		protected override void Update()
		{
			if(meshRef == null)
			{
				return;
			}

			// get delta time; or unscaled time, if necessary
			float dt = PhysicsManager.GetDeltaTimeFor(gameObject);
			// Unscaled delta keeps the effect at real-time speed during slow-mo.
			if(timescaleImmune)
				dt = Time.unscaledDeltaTime;

			// if we're in a visible state, update transform if possible
			if(visibleTimeRemaining > 0f)
			{
				// Follow mode was set but the target is gone or inactive, so visible time is cut
				// to MathHelper.FMin and the visible phase ends early.
				if(!UpdateTransformToFollowed() && hadFollowTrans)
				{
					visibleTimeRemaining = MathHelper.FMin;
				}
				if(fadeInTimeRemaining > 0)
				{
					fadeInTimeRemaining -= dt;
					Color c = materialRef.GetColor(fadeColorName);
					if(fadeInTimeRemaining <= 0.0f)
					{
						c.a = 1.0f;
					}
					else
					{
						// Alpha rises linearly, e.g. fadeInTime 0.5 with 0.2 left gives 1 -
						// 0.2/0.5 = 0.6.
						c.a = 1.0f - fadeInTimeRemaining / fadeInTime;
					}
					materialRef.SetColor(fadeColorName, c);
				}
				
				visibleTimeRemaining -= dt;

				if(visibleTimeRemaining <= 0f)
				{
					// Restarts the despawn countdown at fadeOutTime plus FMin, so the fade branch
					// below starts from alpha of about 1.
					despawnTimeRemaining = fadeOutTime + MathHelper.FMin;
				}
			}
			// I'm dead man; fade with timer if need be
			else
			{	
				Color c = materialRef.GetColor(fadeColorName);
				// Alpha tracks the despawn timer, e.g. 0.25 s left of a 0.5 s fade gives 0.5.
				c.a = despawnTimeRemaining / fadeOutTime;
				materialRef.SetColor(fadeColorName, c);
			}

			// update despawn timer, yield to we are ready to despawn status
			base.Update();
		}

		// helper stuff
		// 
		public void CancelFX()
		{
			visibleTimeRemaining = MathHelper.FMin;
		}

		/// <summary>
		/// Returns true only when it moved onto an active target. relOffset is rotated into the
		/// target's frame before it is added.
		/// </summary>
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
