// Stand-in for PoolManager (PathologicalGames): a spawn pool. It spawns clones of its prefabs, reusing
// despawned ones first, and sends "OnSpawned"/"OnDespawned" (with the pool) to each instance.
// Host-facing: the prefabs are the Transforms in `prefabList` (keyed by their names); `poolName`
// defaults to the GameObject's name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public sealed class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		public List<Transform> prefabList = new List<Transform>();

		readonly PrefabsDict prefabsDict = new PrefabsDict();
		readonly Dictionary<Transform, List<Transform>> despawnedByPrefab = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);
		readonly Dictionary<Transform, Transform> prefabOfSpawned = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
		int instanceCount;

		/// <summary>The pool's prefabs by name (indexing a missing name throws, like a dictionary).</summary>
		public PrefabsDict prefabs
		{
			get
			{
				foreach (Transform prefab in prefabList)
				{
					if (prefab != null && !prefabsDict.ContainsKey(prefab.name))
						prefabsDict.Add(prefab.name, prefab);
				}
				return prefabsDict;
			}
		}

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName))
				poolName = gameObject.name;
			if (!PoolManager.Pools.Add(this))
				Debug.LogError("SpawnPool: a pool named '" + poolName + "' already exists.");
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public Transform Spawn(string prefabName)
		{
			return Spawn(prefabName, null);
		}

		/// <summary>An instance of the named prefab under parent (or the pool), or null (logged) if the pool has no such prefab.</summary>
		public Transform Spawn(string prefabName, Transform parent)
		{
			Transform prefab;
			if (prefabName == null || !prefabs.TryGetValue(prefabName, out prefab) || prefab == null)
			{
				Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'.");
				return null;
			}
			return SpawnInstance(prefab, prefab.position, prefab.rotation, parent);
		}

		/// <summary>An instance of prefab at pos/rot under the pool; a prefab the pool lacks is added to it.</summary>
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			if (prefab == null)
			{
				Debug.LogError("SpawnPool " + poolName + ": cannot spawn a null prefab.");
				return null;
			}
			if (!prefabs.ContainsKey(prefab.name))
				prefabsDict.Add(prefab.name, prefab);
			return SpawnInstance(prefab, pos, rot, null);
		}

		Transform SpawnInstance(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			Transform instance = null;
			List<Transform> free;
			if (despawnedByPrefab.TryGetValue(prefab, out free))
			{
				while (instance == null && free.Count > 0)
				{
					instance = free[free.Count - 1];
					free.RemoveAt(free.Count - 1);
				}
			}
			if (instance == null)
			{
				GameObject clone = (GameObject)Object.Instantiate(prefab.gameObject);
				instance = clone.transform;
				instance.name = prefab.name + (++instanceCount).ToString("000");
			}

			instance.SetParent(parent != null ? parent : transform);
			instance.position = pos;
			instance.rotation = rot;
			prefabOfSpawned[instance] = prefab;
			instance.gameObject.SetActive(true);
			instance.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		/// <summary>Sends "OnDespawned", deactivates the instance under the pool and keeps it for reuse.</summary>
		public void Despawn(Transform instance)
		{
			Transform prefab;
			if (instance == null || !prefabOfSpawned.TryGetValue(instance, out prefab))
			{
				Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool.");
				return;
			}
			prefabOfSpawned.Remove(instance);
			instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.SetParent(transform);

			List<Transform> free;
			if (!despawnedByPrefab.TryGetValue(prefab, out free))
				despawnedByPrefab[prefab] = free = new List<Transform>();
			free.Add(instance);
		}
	}

	public class PrefabsDict
	{
		readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

		/// <summary>The prefab of that name; a missing name throws KeyNotFoundException.</summary>
		public Transform this[string key] { get { return prefabs[key]; } }

		public bool ContainsKey(string key) { return key != null && prefabs.ContainsKey(key); }

		public bool TryGetValue(string key, out Transform value)
		{
			value = null;
			return key != null && prefabs.TryGetValue(key, out value);
		}

		internal void Add(string key, Transform prefab) { prefabs[key] = prefab; }
	}
}
