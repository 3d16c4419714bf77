using System.Collections.Generic;
using UnityEngine;

namespace CalsaLio
{
    /// <summary>
    /// Pools of instances per prefab. Spawn reuses an inactive pooled instance or makes a new one;
    /// Recycle deactivates an instance and puts it back in its prefab's pool.
    /// </summary>
    public static class ObjectPoolExt
    {
        /// <summary>
        /// The inactive instances of each prefab, ready to spawn.
        /// </summary>
        private static readonly Dictionary<GameObject, List<GameObject>> _pools = new Dictionary<GameObject, List<GameObject>>();
        /// <summary>
        /// Every instance made by a pool, spawned or not, with its prefab.
        /// </summary>
        private static readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

        /// <summary>
        /// Fills the prefab's pool up to initialSize inactive instances.
        /// </summary>
        public static void CreatePool(GameObject prefab, int initialSize)
        {
            List<GameObject> pool = PoolOf(prefab);
            pool.RemoveAll(obj => !obj);
            while (pool.Count < initialSize)
            {
                GameObject instance = NewInstance(prefab);
                instance.SetActive(false);
                pool.Add(instance);
            }
        }

        public static void CreatePool<T>(T prefab, int initialSize) where T : Component
        {
            CreatePool(prefab.gameObject, initialSize);
        }

        public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
        {
            List<GameObject> pool = PoolOf(prefab);
            GameObject obj = null;
            // Instances destroyed meanwhile (e.g. by a scene load) are dropped.
            while (!obj && pool.Count > 0)
            {
                obj = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
            }
            if (!obj)
            {
                obj = NewInstance(prefab);
            }
            Transform t = obj.transform;
            t.SetParent(parent);
            t.position = position;
            t.rotation = rotation;
            obj.SetActive(true);
            foreach (IGPoolSpawn spawned in obj.GetComponents<IGPoolSpawn>())
            {
                spawned.OnSpawn();
            }
            return obj;
        }

        public static T Spawn<T>(T prefab, Transform parent, Vector3 position, Quaternion rotation) where T : Component
        {
            return Spawn(prefab.gameObject, parent, position, rotation).GetComponent<T>();
        }

        /// <summary>
        /// Puts a pooled instance back (once); an object that no pool made is destroyed.
        /// </summary>
        public static void Recycle(this GameObject obj)
        {
            if (!obj)
                return;

            GameObject prefab;
            if (!_prefabOf.TryGetValue(obj, out prefab))
            {
                Object.Destroy(obj);
                return;
            }
            List<GameObject> pool = PoolOf(prefab);
            if (pool.Contains(obj))
                return;

            foreach (IGPoolSpawn spawned in obj.GetComponents<IGPoolSpawn>())
            {
                spawned.OnDespawn();
            }
            obj.SetActive(false);
            pool.Add(obj);
        }

        public static void Recycle<T>(this T obj) where T : Component
        {
            if (obj)
                Recycle(obj.gameObject);
        }

        /// <summary>
        /// Destroys every instance that the prefab's pool made, spawned or not.
        /// </summary>
        public static void DestroyAll(GameObject prefab)
        {
            List<GameObject> instances = new List<GameObject>();
            foreach (KeyValuePair<GameObject, GameObject> pair in _prefabOf)
            {
                if (pair.Value == prefab)
                    instances.Add(pair.Key);
            }
            foreach (GameObject obj in instances)
            {
                _prefabOf.Remove(obj);
                if (obj)
                    Object.Destroy(obj);
            }
            PoolOf(prefab).Clear();
        }

        private static List<GameObject> PoolOf(GameObject prefab)
        {
            List<GameObject> pool;
            if (!_pools.TryGetValue(prefab, out pool))
            {
                pool = new List<GameObject>();
                _pools.Add(prefab, pool);
            }
            return pool;
        }

        private static GameObject NewInstance(GameObject prefab)
        {
            GameObject obj = Object.Instantiate(prefab);
            _prefabOf.Add(obj, prefab);
            return obj;
        }
    }
}
