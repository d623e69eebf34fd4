// Stand-in for PoolManager (PathologicalGames): the registry of spawn pools by name. A SpawnPool
// registers itself in Awake and leaves in OnDestroy; an unknown name gives null through the indexer,
// as the callers check for. Cleared with UnityEngine.StandIn.Engine.OnReset.
using System.Collections.Generic;

namespace PathologicalGames
{
	public static class PoolManager
	{
		static readonly SpawnPoolsDict pools = new SpawnPoolsDict();

		static PoolManager() { UnityEngine.StandIn.Engine.OnReset += pools.Clear; }

		public static SpawnPoolsDict Pools { get { return pools; } }
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		/// <summary>The live pool of that name, or null.</summary>
		public SpawnPool this[string key]
		{
			get { SpawnPool pool; TryGetValue(key, out pool); return pool; }
		}

		public bool TryGetValue(string key, out SpawnPool value)
		{
			value = null;
			if (key == null || !pools.TryGetValue(key, out value))
				return false;
			if (value == null)
			{
				// Destroyed without unregistering (e.g. all objects dropped at once): forget it.
				pools.Remove(key);
				value = null;
				return false;
			}
			return true;
		}

		public bool ContainsKey(string key)
		{
			SpawnPool pool;
			return TryGetValue(key, out pool);
		}

		internal bool Add(SpawnPool pool)
		{
			if (ContainsKey(pool.poolName))
				return false;
			pools[pool.poolName] = pool;
			return true;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool registered;
			if (pool.poolName != null && pools.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool))
				pools.Remove(pool.poolName);
		}

		internal void Clear() { pools.Clear(); }
	}
}
