using UnityEngine;
using Skatebirb.Managers;


namespace Skatebirb.FX
{
	/// <summary>
	/// Ring emitter whose radius grows each frame while emission keeps the same density along the
	/// circumference.
	/// </summary>
	public class ExpandingParticleRing : MonoBehaviour
	{
		[Header("References")]
		[SerializeField]
		protected ParticleSystem particleRing;

		[Header("Tweaks")]
		[SerializeField]
		protected float radiusThickness = 0.1f;
		[SerializeField]
		protected float startRadius = 0.1f;
		[SerializeField]
		protected float radiusExpansionRate = 1f;
		[SerializeField]
		protected float startEmission = 50f;

		// matching our assumptions
		protected float emissionPerUnitCircumference;

		// on enable, establish base state
		// 
		private void OnEnable()
		{
			if(particleRing == null)
			{
				return;
			}

			// particle settings
			var shapeMod = particleRing.shape;
			shapeMod.radius = startRadius;
			shapeMod.radiusThickness = radiusThickness;

			// get our original emission state
			var em = particleRing.emission;
			em.rateOverTime = (ParticleSystem.MinMaxCurve)startEmission;
			// For example, 50 per second at radius 0.1 (circumference about 0.628) is about 79.6
			// per unit length.
			emissionPerUnitCircumference = startEmission    /   (Mathf.PI * startRadius * 2.0f);
		}

		// Update is called once per frame
		void Update()
		{
			// yield delta time
			float dt = PhysicsManager.GetDeltaTimeFor(gameObject);

			// update shape
			var shapeMod = particleRing.shape;
			shapeMod.radius += radiusExpansionRate * dt;
			shapeMod.radiusThickness = radiusThickness;
			// update emission to match
			var em = particleRing.emission;
			// Rate scales with circumference. With the numbers above, radius 1 gives about 500 per
			// second.
			em.rateOverTime = (ParticleSystem.MinMaxCurve) (Mathf.PI * shapeMod.radius * 2.0f * emissionPerUnitCircumference);
		}
	}
}
