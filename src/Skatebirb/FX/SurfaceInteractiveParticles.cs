/*
 * Turns collisions of mainParticles into single particles on one of three secondary systems,
 * chosen by which way the struck surface faces. Unity calls OnParticleCollision for collision
 * events. The events are read into the list created in Start. Each contact point becomes the emit
 * position for a floor, wall or ceiling particle, and a missing target system just drops that
 * contact.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skatebirb.FX
{
public class SurfaceInteractiveParticles : MonoBehaviour
{
	[Header("References")]

	[SerializeField]
	[Tooltip("The particle emitter for the original particles")]
	protected ParticleSystem mainParticles;

	[SerializeField]
	[Tooltip("The particle sub-emitter for floor particles")]
	protected ParticleSystem floorParticles;

	[SerializeField]
	[Tooltip("The particle sub-emitter for wall particles")]
	protected ParticleSystem wallParticles;

	[SerializeField]
	[Tooltip("The particle sub-emitter for ceiling particles")]
	protected ParticleSystem ceilingParticles;

	[Header("Tweaks")]
	[SerializeField]
	[Tooltip("If true, wall particles will always align to walls")]
	protected bool alignToWallNormal = true;

	// Collision attachments
	// 
	public List<ParticleCollisionEvent> collisionEvents;

	// public interfaces
	public void Emit(ref ParticleSystem.EmitParams emitParams, int count)
	{
		// Emits one particle from mainParticles using the supplied params.
		mainParticles.Emit(emitParams, 1);
	}

	// MonoB Overrides
	// 
	private void Start()
	{
		// The list has to exist before the first collision callback, because GetCollisionEvents
		// fills it.
		collisionEvents = new List<ParticleCollisionEvent>();
	}

	private void OnParticleCollision(GameObject other)
	{
		// guard against missing particle systems
		if(mainParticles == null)
		{
			return;
		}

		// GetCollisionEvents fills the list with the contacts against other and returns how many
		// there are.
		int numCollisions = mainParticles.GetCollisionEvents(other, collisionEvents);

		for( int i = 0; i < numCollisions; i++)
		{
			// Contacts are sorted by the dot of the surface normal with up: above 0.45 is floor,
			// above -0.45 is wall, the rest is ceiling. For example, a 45° slope gives about 0.71
			// (floor) and a vertical wall gives 0.
			ParticleCollisionEvent curCollision = collisionEvents[i];

			// set emit arguments to match the collision intersection
			ParticleSystem.EmitParams emoteParams = new ParticleSystem.EmitParams();
			// Only position is set, so every other attribute comes from the receiving system's own
			// settings.
			emoteParams.position = curCollision.intersection;

			// get the dot with the up vector to determine if we're a ceiling, floor or wall
			float dotwup = Vector3.Dot(curCollision.normal, Vector3.up);
			
			// floor
			if(dotwup > 0.45)
			{
				if(floorParticles != null)
				{
					floorParticles.Emit(emoteParams, 1);
				}
			}
			// wall
			else if(dotwup > -0.45)
			{
				if(wallParticles != null)
				{
					if(alignToWallNormal)
					{
						// LookRotation points the particle's forward axis out along the wall
						// normal. rotation3D takes Euler degrees, hence eulerAngles.
						emoteParams.rotation3D = Quaternion.LookRotation(curCollision.normal).eulerAngles;
					}

					wallParticles.Emit(emoteParams, 1);
				}
			}
			// ceiling or oddity
			else
			{
				if(ceilingParticles != null)
				{
					ceilingParticles.Emit(emoteParams, 1);
				}
			}
		}
	}

}
}
