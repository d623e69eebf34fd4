using UnityEngine;

namespace Skatebirb.FX
{
// This is a base class for animations that need to do custom particle effects upon allowing
// This class makes particles, so long as require calls are fulfilled
public class ParticleMaker : MonoBehaviour
{
	/// <summary>
	///  INTERNAL STATE
	/// </summary>

	private bool shouldMakeParticle;
	public void OnEnable()
	{
		shouldMakeParticle = true;
	}

	/// <summary>
	/// MakeParticle runs once, on the first frame after each enable. Subclasses override it to
	/// emit.
	/// </summary>
	public void Update()
	{
		if(shouldMakeParticle == true)
		{
			MakeParticle();
			shouldMakeParticle = false;
		}
	}

	public virtual void MakeParticle()
	{
		// Do nuttin
	}
}
}
