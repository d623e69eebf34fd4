/*
 * Static helpers that place instances into and remove them from PathologicalGames spawn pools,
 * with a spawn/despawn pair for each of two named pools, "Particles" and "Mesh FX". Callers pass a
 * prefab name and a pose. Spawn treats that pose as local when a parent is given and as world
 * space otherwise. Despawn re-homes the instance under the pool's transform before returning it.
 */
using UnityEngine;

namespace Skatebirb.Managers
{
    public class SpawnPools : MonoBehaviour
    {
        public const string ParticlesPool = "Particles";
        public const string MeshFXPool = "Mesh FX";

        /// <summary>
        /// Returns whatever pool.Spawn returns; when that is null no pose is applied and the caller
        /// receives null.
        /// </summary>
        public static Transform Spawn(string name, PathologicalGames.SpawnPool pool, Vector3 pos, Quaternion rot, Transform instanceParent = null)
        {
            Transform nextInstance = pool.Spawn(name, instanceParent);
            if (nextInstance != null)
            {
                if (instanceParent != null)
                {
                    // Passing false keeps local values instead of the world pose, so pos and rot
                    // below are offsets from the parent, and scale is reset to one so a scaled
                    // parent's value is not kept.
                    nextInstance.SetParent(instanceParent, false);

                    nextInstance.localPosition = pos;
                    nextInstance.localRotation = rot;
                    nextInstance.localScale = Vector3.one;
                }
                else
                {
                    // Without a parent, pos and rot are taken as world-space values.
                    nextInstance.position = pos;
                    nextInstance.rotation = rot;
                }
            }
            return nextInstance;
        }
        public static void Despawn(Transform spawnedInstance, PathologicalGames.SpawnPool pool)
        {
            // A null instance or pool makes the call a no-op.
            if (spawnedInstance == null ||
                pool == null)
            {
                return;
            }

            // Reparenting to the pool first undoes any parent given at spawn, so the idle instance
            // no longer sits under the object it was attached to.
            spawnedInstance.SetParent(pool.transform);

            pool.Despawn(spawnedInstance);
        }

        public static Transform SpawnParticle(string name, Vector3 pos, Quaternion rot, Transform particleParent = null)
        {
            // The pool is looked up by name on every call rather than cached.
            PathologicalGames.SpawnPool particlePool = PathologicalGames.PoolManager.Pools[SpawnPools.ParticlesPool];
            return Spawn(name, particlePool, pos, rot, particleParent);
        }

        public static void DespawnParticle(Transform particleInstance)
        {
            PathologicalGames.SpawnPool particlePool = PathologicalGames.PoolManager.Pools[SpawnPools.ParticlesPool];
            Despawn(particleInstance, particlePool);
        }

        public static Transform SpawnMeshFX(string name, Vector3 pos, Quaternion rot, Transform particleParent = null)
        {
            PathologicalGames.SpawnPool meshFXPool = PathologicalGames.PoolManager.Pools[SpawnPools.MeshFXPool];
            return Spawn(name, meshFXPool, pos, rot, particleParent);
        }

        public static void DespawnMeshFX(Transform meshFXInstance)
        {
            PathologicalGames.SpawnPool meshFXPool = PathologicalGames.PoolManager.Pools[SpawnPools.MeshFXPool];
            Despawn(meshFXInstance, meshFXPool);
        }
    }
}
