/*
 * Loads assets from Unity's Resources folders by path and instantiates prefabs; the async
 * overloads yield one player-loop step, then load and instantiate synchronously.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AlkaidEngine
{
    /// <summary>
    /// Assets by name, through Unity's Resources. An async load completes on a later frame.
    /// </summary>
    public class ResourceModule
    {
        public T LoadAsset<T>(string location) where T : Object
        {
            // Returns null when nothing of type T is at location; only the prefab paths turn that
            // into an exception.
            return Resources.Load<T>(location);
        }

        public GameObject LoadGameObject(string location, Transform parent = null, string packageName = "")
        {
            return Object.Instantiate(LoadPrefab(location), parent);
        }

        public async UniTask<GameObject> LoadGameObjectAsync(string location, Transform parent = null,
            CancellationToken clt = default)
        {
            // A cancelled token throws OperationCanceledException here, before anything is loaded.
            await UniTask.Yield(clt);
            return LoadGameObject(location, parent);
        }

        public async UniTask<GameObject> LoadGameObjectAsync(string location, Vector3 position, Quaternion rotation,
            CancellationToken clt = default)
        {
            await UniTask.Yield(clt);
            // With no parent, the instance is placed at position and rotation in world space in
            // the active scene.
            return Object.Instantiate(LoadPrefab(location), position, rotation);
        }

        private GameObject LoadPrefab(string location)
        {
            GameObject prefab = LoadAsset<GameObject>(location);
            if (prefab == null)
            {
                throw new InvalidOperationException($"No prefab '{location}'");
            }
            return prefab;
        }
    }
}
