/*
 * Reuses instances of prefab assets by location. A spawn pops the instance last restored for that
 * location, or else instantiates a fresh one through ResourceModule. Restore deactivates an
 * instance and parks it under the engine root for the next spawn. Instances are recognised by a
 * map from each created GameObject to its location, and SpawnHandle wraps one spawned instance and
 * forwards to the module.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlkaidEngine
{
    /// <summary>
    /// Instances of prefabs kept for reuse: one pool of inactive instances per asset name.
    /// </summary>
    public class GameObjectPoolModule
    {
        private readonly Dictionary<string, Stack<GameObject>> _pools = new Dictionary<string, Stack<GameObject>>();
        /// <summary>
        /// Filled only when an instance is created, so Restore pools only objects this module
        /// instantiated.
        /// </summary>
        private readonly Dictionary<GameObject, string> _locations = new Dictionary<GameObject, string>();
        private readonly Transform _root;

        internal GameObjectPoolModule(Transform root)
        {
            _root = root;
        }

        public SpawnHandle SpawnSync(string location, Transform parent = null)
        {
            return new SpawnHandle(this, SpawnGameObjectSync(location, parent));
        }

        public GameObject SpawnGameObjectSync(string location, Transform parent = null, bool worldPositionStays = false)
        {
            if (_pools.TryGetValue(location, out Stack<GameObject> pool))
            {
                while (pool.Count > 0)
                {
                    GameObject pooled = pool.Pop();
                    // Unity's null comparison is true for a destroyed pooled instance, so that
                    // instance is dropped and the next one is tried.
                    if (pooled != null)
                    {
                        pooled.transform.SetParent(parent, worldPositionStays);
                        pooled.SetActive(true);
                        return pooled;
                    }
                }
            }
            // A fresh instance keeps the prefab's local layout under parent, because
            // worldPositionStays applies only to a reused one; a missing prefab throws from
            // ResourceModule.
            GameObject go = ModuleLocator.Resource.LoadGameObject(location, parent);
            _locations[go] = location;
            return go;
        }

        /// <summary>
        /// Puts an instance back in its pool; one the pool did not spawn is destroyed.
        /// </summary>
        public void Restore(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            if (!_locations.TryGetValue(go, out string location))
            {
                Object.Destroy(go);
                return;
            }
            go.SetActive(false);
            // Parking under the engine root, which is kept across scene loads, lets pooled
            // instances outlive the scene.
            go.transform.SetParent(_root, false);
            if (!_pools.TryGetValue(location, out Stack<GameObject> pool))
            {
                _pools[location] = pool = new Stack<GameObject>();
            }
            pool.Push(go);
        }

        internal void Discard(GameObject go)
        {
            _locations.Remove(go);
            Object.Destroy(go);
        }
    }

    /// <summary>
    /// One spawned instance: Restore gives it back to the pool, Discard destroys it.
    /// </summary>
    public class SpawnHandle
    {
        private readonly GameObjectPoolModule _pool;

        public GameObject GameObj { get; }

        internal SpawnHandle(GameObjectPoolModule pool, GameObject go)
        {
            _pool = pool;
            GameObj = go;
        }

        public void Restore()
        {
            _pool.Restore(GameObj);
        }

        public void Discard()
        {
            _pool.Discard(GameObj);
        }
    }
}
