/*
 * Spawns a named prefab from a named pool each time the time-limited base runs ExecuteLogic. It
 * spawns at spawnPoint's position and rotation, or at this object's when no spawnPoint is set.
 * Start resolves the pool and prefab once through PathologicalGames.PoolManager.
 */
using UnityEngine;
using SimpleJSON;
using Skatebirb.Util;
using Skatebirb;

namespace MiveNix
{
    public class SpawnLogic : TimeLimitedLogic
    {
        [Header("Spawning")]
        [Tooltip("The pool from which we're spawning")]
        public string spawnPool;

        [Tooltip("The name of the prefab to spawn")]
        public string spawnPrefabName;

        [Header("Tweaks")]
        [Tooltip("(Optional) if non-null, is used as spawn point/orientation")]
        public Transform spawnPoint;

        private PathologicalGames.SpawnPool pool;
        private Transform spawnPrefab;

        public override void Start()
        {
            base.Start();

            // TryGetValue leaves pool null when no pool has that name, and the prefab lookup is
            // then skipped.
            PathologicalGames.PoolManager.Pools.TryGetValue(spawnPool, out pool);
            if(pool != null)
            {
                spawnPrefab = pool.prefabs[spawnPrefabName];
            }
        }

        protected override void ExecuteLogic(float deltaTime)
        {
            base.ExecuteLogic(deltaTime);
            if(spawnPoint == null)
            {
                pool.Spawn(spawnPrefab, gameObject.transform.position, gameObject.transform.rotation);
            }
            else
            {
                pool.Spawn(spawnPrefab, spawnPoint.position, spawnPoint.rotation);
            }
        }
    }
}
