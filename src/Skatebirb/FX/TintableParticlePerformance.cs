/*
 * Adds start-colour tinting to the base emission throttling. Collecting defaults also captures the
 * system's original startColor, and every adjustment restores it. SetTint pushes a colour down
 * through childTintables, so a whole hierarchy of effects is recoloured together.
 */
using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.FX
{
	public class TintableParticlePerformance : ParticlePerformance
	{
		[SerializeField]
		protected TintableParticlePerformance[] childTintables;

		protected ParticleSystem.MinMaxGradient baseStartColor;

		// set base
		// 
		protected override void CollectDefaults()
		{
			// simple emit rate
			base.CollectDefaults();
			baseStartColor = particleRef.main.startColor;
		}

		protected override void SetAdjustedDefaults()
		{
			base.SetAdjustedDefaults();
			// Re-applying the captured colour undoes a tint set during the instance's previous
			// use.
			SetTint(baseStartColor);
		}

		public virtual void SetTint(Color newColor)
		{
			SetTint(new ParticleSystem.MinMaxGradient(newColor));
		}

		public virtual void SetTint(ParticleSystem.MinMaxGradient newColor)
		{
			var m = particleRef.main;
			m.startColor = newColor;

			// Each child runs its own SetTint, so the colour carries on down through that child's
			// childTintables as well.
			if(childTintables != null)
			{
				for(int i = 0; i < childTintables.Length; i++)
				{
					childTintables[i].SetTint(newColor);
				}
			}
		}
	}
}
