/*
 * Spawns pooled particle and mesh effects through SpawnPools, looked up by enum name. Each spawn
 * then has its following, emission and despawn timings configured. The class also hands out random
 * colors from a palette set in the inspector. Every static call goes through the instance
 * registered in Start and returns null or white until then. Each spawn method needs a specific
 * component on the pooled prefab; without it the object goes straight back to the pool with a
 * warning. The tinted variants wrap those calls and tint only when the spawned object has a tint
 * component.
 */
using UnityEngine;

namespace Skatebirb.Managers
{
    public class ParticlesManager : MonoBehaviour
    {
        // Manager Singleton
        protected static ParticlesManager singleton = null;
        /// <summary>
        /// GetPartyColorRange treats this inspector-set palette as a ring of neighbouring colors.
        /// </summary>
        [SerializeField]
        protected Color[] partyColors;

        //--------------------------------------------------
        // Particle Types, immutable
        //--------------------------------------------------
        public enum Particles
        {
            /// <summary>
            /// The spawn calls pass particleType.ToString() as the pool lookup name, so each
            /// entry's name must match a pooled particle.
            /// </summary>
            Feather_Poof,
            Invalid
        }

        public enum MeshFX
        {
            /// <summary>
            /// Mesh FX are looked up by this name in the mesh FX pool.
            /// </summary>
            SPECIAL_Glow,
            Invalid
        }

        //--------------------------------------------------
        // Constants!
        //--------------------------------------------------
        protected const float DefaultEmissionWindow = 0.10f;
        /// <summary>
        /// EmitParticles adds this to the emission time for its default despawn time, while
        /// EmitForeverParticles uses it alone.
        /// </summary>
        protected const float DefaultDespawnWindow = 5.0f;

        //--------------------------------------------------
        // Custom colors!
        //--------------------------------------------------
        public static Color GetPartyColor()
        {
            if (singleton == null)
                return Color.white;

            // Random.Range with ints excludes its upper bound, so any index from 0 to Length - 1
            // can come out.
            return singleton.partyColors[Random.Range(0, singleton.partyColors.Length)];
        }
        public static ParticleSystem.MinMaxGradient GetPartyColorRange()
        {
            // With no instance registered this returns a flat white gradient through Color's
            // implicit conversion.
            if (singleton == null)
                return Color.white;

            // Picks a random color and one neighbour, wrapping at both ends. With 5 colors, index
            // 4 going +1 wraps to 0, and index 0 going -1 wraps to 4. A one-color palette gives
            // the same color at both ends.
            int firstColorIndex = Random.Range(0, singleton.partyColors.Length);
            int goDirection = Random.value > 0.5f ? 1 : -1; 
            int secondColorIndex = firstColorIndex + goDirection;

            if (secondColorIndex < 0)
                secondColorIndex = singleton.partyColors.Length - 1;
            else if (secondColorIndex >= singleton.partyColors.Length)
                secondColorIndex = 0;

            return new ParticleSystem.MinMaxGradient(singleton.partyColors[firstColorIndex], singleton.partyColors[secondColorIndex]);
        }


        // Start is called before the first frame update
        void Start()
        {
            // Registration happens in Start, not Awake, so Emit calls made from other objects'
            // Awake find no instance and return null.
            if (singleton != null)
                Debug.LogError("You have multiple ParticlesManager in the scene. Knock that crap off, or shit gunna get weird.");

            singleton = this;
        }

        //--------------------------------------------------
        // Spawning Functions
        //--------------------------------------------------
        public static Transform EmitParticles(Particles particleType, Vector3 pos, Quaternion rot, Transform particleParent = null, float emissionTime = 0.0f, float despawnTime = 0.0f)
        {
            if (singleton == null)
                return null;

            Transform spawnedParticle = SpawnPools.SpawnParticle(particleType.ToString(), pos, rot);

            if (spawnedParticle != null)
            {
                FX.AutoDespawnParticle particle = spawnedParticle.gameObject.GetComponent<FX.AutoDespawnParticle>();
                if (particle != null)
                {
                    // Times below Util.MathHelper.FMin count as unset. Emission falls back to 0.10
                    // and despawn to the emission time plus 5. Leaving both unset gives 0.10 and
                    // 5.10, and passing an emission of 2 alone gives a despawn of 7.
                    if (emissionTime < Util.MathHelper.FMin)
                        emissionTime = DefaultEmissionWindow;
                    if (despawnTime < Util.MathHelper.FMin)
                        despawnTime = emissionTime + DefaultDespawnWindow;

                    particle.SetFollowing(particleParent, pos, rot);
                    particle.SetEmissionTime(emissionTime);
                    particle.SetDespawnTime(despawnTime);
                }
                else
                {
                    // Prefabs without AutoDespawnParticle belong to EmitForeverParticles. The
                    // object goes back to the pool instead of staying live without despawn timing.
                    SpawnPools.DespawnParticle(spawnedParticle);
                    Debug.LogWarning("Warning: attempting to spawn particle '" + particleType + "' with a EmitParticles() call, but it doesn't seem set up for that. Did you mean EmitForeverParticles()?");
                }
            }

            return spawnedParticle;
        }
        public static Transform EmitTintedParticles(Particles particleType, Color tint, Vector3 pos, Quaternion rot, Transform particleParent = null, float emissionTime = 0.0f, float despawnTime = 0.0f)
        {
            Transform spawnedParticleParent = EmitParticles(particleType, pos, rot, particleParent, emissionTime, despawnTime);

            if (spawnedParticleParent != null)
            {
                // Tinting is optional: effects without TintableParticlePerformance come back
                // untinted, with no warning.
                FX.TintableParticlePerformance particle = spawnedParticleParent.gameObject.GetComponent<FX.TintableParticlePerformance>();
                if (particle != null)
                    particle.SetTint(tint);
            }

            return spawnedParticleParent;
        }
        public static Transform EmitForeverParticles(Particles particleType, Vector3 relOffset, Quaternion relRotation, Transform particleParent, float despawnTime = 0.0f)
        {
            if (singleton == null)
                return null;

            // Converts the offset from the parent's local frame to world space. An offset of
            // (0,0,1) on a parent at (5,0,0) turned 90 degrees about Y spawns at (6,0,0).
            // particleParent is dereferenced here, so it must be non-null.
            Vector3 desiredPos = particleParent.position + (particleParent.rotation * relOffset);
            Quaternion desiredRot = relRotation * particleParent.rotation;

            Transform spawnedParticle = SpawnPools.SpawnParticle(particleType.ToString(), desiredPos, desiredRot);

            if (spawnedParticle != null)
            {
                FX.FollowingParticle particle = spawnedParticle.gameObject.GetComponent<FX.FollowingParticle>();
                if (particle != null)
                {
                    // Unlike EmitParticles, an unset despawn time becomes just 5, and emission
                    // here always uses the 0.10 default.
                    if (despawnTime < Util.MathHelper.FMin)
                        despawnTime = DefaultDespawnWindow;

                    // The component gets the relative offset and rotation, not the computed world
                    // pose.
                    particle.SetFollowing(particleParent, relOffset, relRotation);
                    particle.SetEmissionTime(DefaultEmissionWindow);
                    particle.SetDespawnTime(despawnTime);
                }
                else
                {
                    SpawnPools.DespawnParticle(spawnedParticle);
                    Debug.LogWarning("Warning: attempting to spawn particle '" + particleType + "' with a EmitForeverParticles() call, but it doesn't seem set up for that. Did you mean EmitParticles()?");
                }
            }

            return spawnedParticle;
        }
        public static Transform EmitTintedForeverParticles(Particles particleType, Color tint, Vector3 relOffset, Quaternion relRotation, Transform particleParent, float despawnTime = 0.0f)
        {
            Transform spawnedParticleParent = EmitForeverParticles(particleType, relOffset, relRotation, particleParent, despawnTime);

            if (spawnedParticleParent != null)
            {
                FX.TintableParticlePerformance particle = spawnedParticleParent.gameObject.GetComponent<FX.TintableParticlePerformance>();
                if (particle != null)
                    particle.SetTint(tint);
            }

            return spawnedParticleParent;
        }

        // mesh FX

        public static FX.AutoDespawnMeshFX EmitMeshFX(MeshFX meshFXType, Vector3 pos, Quaternion rot, Transform fxParent = null, float lifetime = 0.0f)
        {
            if (singleton == null)
                return null;

            FX.AutoDespawnMeshFX returnValue = null;
            Transform spawnedParticle = SpawnPools.SpawnMeshFX(meshFXType.ToString(), pos, rot);

            if (spawnedParticle != null)
            {
                // Returns the component rather than the transform, and null when the prefab lacks
                // it.
                returnValue = spawnedParticle.gameObject.GetComponent<FX.AutoDespawnMeshFX>();
                if (returnValue != null)
                {
                    // An unset lifetime falls back to the 0.10 emission window.
                    if (lifetime < Util.MathHelper.FMin)
                        lifetime = DefaultEmissionWindow;

                    returnValue.SetFollowing(fxParent, pos, rot);
                    returnValue.SetVisibleTime(lifetime);
                }
                else
                {
                    SpawnPools.DespawnMeshFX(spawnedParticle);
                    Debug.LogWarning("Warning: attempting to spawn mesh FX '" + meshFXType + "' with a EmitMeshFX() call, but it doesn't seem set up for that.");
                }
            }

            return returnValue;
        }
        public static FX.AutoDespawnMeshFX EmitTintedMeshFX(MeshFX meshFXType, Vector3 pos, Quaternion rot, Color tintColor, Transform fxParent = null, float lifetime = 0.0f)
        {
            FX.AutoDespawnMeshFX fx = EmitMeshFX(meshFXType, pos, rot, fxParent, lifetime);
            if (fx != null)
                fx.SetTint(tintColor);

            return fx;
        }
    }

    public static class ParticleSystemExtensions
    {
        public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
        {
            // EmissionModule is a struct, but its setters write through to the particle system, so
            // setting enabled on the local copy takes effect.
            ParticleSystem.EmissionModule em = particleSystem.emission;
            em.enabled = enabled;
        }
    }
}
