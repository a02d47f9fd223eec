// Stand-in for Unity's scene loading: scenes are not shipped, so a scene load completes, at the next frame, with an
// empty scene holding only what a new scene holds by default, its "Main Camera"; the objects already there stay.
using System;

namespace UnityEngine
{
    public class AsyncOperation
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }

        public float progress => isDone ? 1f : 0f;

        // A handler added after the operation is done is called at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove => _completed -= value;
        }

        internal void Complete()
        {
            isDone = true;
            _completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            EngineLoop.Context.Post(_ =>
            {
                GameObject camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.AddComponent<Camera>();
                camera.AddComponent<Rendering.Universal.UniversalAdditionalCameraData>();
                operation.Complete();
            }, null);
            return operation;
        }
    }
}
