/*
 * Scene loading by name. LoadScene starts Unity's async load at once, and the returned handle's
 * ToUniTask polls it once a frame, reports progress and can add a main camera afterwards.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AlkaidEngine
{
    /// <summary>
    /// Scene loading by name; the returned handle is awaited through ToUniTask.
    /// </summary>
    public class SceneModule
    {
        public SceneHandle LoadScene(string location, bool addMainCamera = true, Action<float> progress = null)
        {
            // The load starts here, before anyone awaits ToUniTask. Progress is reported only
            // while ToUniTask is being awaited.
            return new SceneHandle(SceneManager.LoadSceneAsync(location), addMainCamera, progress);
        }
    }

    public class SceneHandle
    {
        private readonly AsyncOperation _operation;
        private readonly bool _addMainCamera;
        private readonly Action<float> _progress;

        internal SceneHandle(AsyncOperation operation, bool addMainCamera, Action<float> progress)
        {
            _operation = operation;
            _addMainCamera = addMainCamera;
            _progress = progress;
        }

        /// <summary>
        /// Completes once the scene is loaded, reporting the progress each frame until then.
        /// </summary>
        public async UniTask ToUniTask()
        {
            while (!_operation.isDone)
            {
                _progress?.Invoke(_operation.progress);
                await UniTask.Yield();
            }
            // The loop exits as soon as isDone is set, without reporting, so 1 is sent explicitly
            // as the final value.
            _progress?.Invoke(1f);
            if (_addMainCamera)
            {
                GameObject camera = new GameObject("Main Camera");
                camera.AddComponent<Camera>();
                // The "MainCamera" tag lets Camera.main find the camera added here.
                camera.tag = "MainCamera";
            }
        }
    }
}
