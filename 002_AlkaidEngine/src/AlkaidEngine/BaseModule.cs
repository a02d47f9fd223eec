using UnityEngine;

namespace AlkaidEngine
{
    /// <summary>
    /// The engine's root component: it passes Unity's frame and application messages on to the timers,
    /// the UI and MonoEventDriver's listeners.
    /// </summary>
    public class BaseModule : MonoBehaviour
    {
        private void Update()
        {
            MonoEventDriver.Update();
            ModuleLocator.Timer.Update();
            ModuleLocator.UI.Update();
        }

        private void LateUpdate()
        {
            MonoEventDriver.LateUpdate();
        }

        private void OnApplicationPause(bool paused)
        {
            MonoEventDriver.ApplicationPause(paused);
        }

        private void OnApplicationQuit()
        {
            MonoEventDriver.ApplicationQuit();
        }

        private void OnDestroy()
        {
            MonoEventDriver.Destroy();
        }
    }
}
