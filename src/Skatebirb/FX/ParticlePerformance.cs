using PathologicalGames;
using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.FX
{
	// this component accounts for global settings to throttle / modulate particle emission
	public class ParticlePerformance : MonoBehaviour
	{
		protected void Reset()
		{
			// get references if own gameobject
			if(particleRef == null)	particleRef = gameObject.GetComponent<ParticleSystem>();
		}
		
		[Header("References")]

		// the particle we will behave according to
		[SerializeField]
		protected ParticleSystem particleRef;

		[Header("Tweaks")]
		// optional clamp
		[SerializeField]
		[Tooltip("if above 1.0, indicates a maximum emission scalar we won't go above, no matter the particle settings")]
		protected float scaleMax = 0.0f;

		protected float baseEmitRate;

		protected bool hasDefaults = false;

		// enable/disable
		// 
		protected virtual void OnSpawned(SpawnPool ourSpawnPool)
		{
			// Runs on each pool spawn, so the current density option applies every time the effect
			// is reused.
			SetAdjustedDefaults();	
		}
	
		// set base
		// 
		protected virtual void CollectDefaults()
		{
			// simple emit rate
			baseEmitRate = particleRef.emission.rateOverTime.constant;
			// Defaults are read only once, so later spawns scale the authored rate rather than an
			// already scaled one.
			hasDefaults = true;
		}

		protected virtual void SetAdjustedDefaults()
		{
			if(!hasDefaults)
				CollectDefaults();

			// simple emit rate
			var em = particleRef.emission;
			float clampScale = OptionsManager.ParticleDensityScalarForParticles;
			// A scaleMax at or below 0.99 means no cap. For example, scaleMax 1.5 caps a density
			// scalar of 2 to 1.5.
			if(scaleMax > 0.99f)
			{
				clampScale = Mathf.Min(clampScale, scaleMax);
			}
			// For example, base rate 20 with scalar 0.5 gives 10 per second.
			em.rateOverTime = new ParticleSystem.MinMaxCurve( clampScale * baseEmitRate );
		}
	}
}
