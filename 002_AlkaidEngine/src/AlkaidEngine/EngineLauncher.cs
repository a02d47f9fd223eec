using UnityEngine;

namespace AlkaidEngine
{
    /// <summary>
    /// The framework setup that Unity's launcher runs before GameApp.Entrance.
    /// </summary>
    public static class EngineLauncher
    {
        /// <summary>
        /// Makes the modules, the engine's root object (which drives them every frame) and the UI root
        /// from the prefab "UIRoot"; both are kept across scene loads.
        /// </summary>
        public static void Setup()
        {
            GameObject engine = new GameObject("AlkaidEngine");
            Object.DontDestroyOnLoad(engine);

            ModuleLocator.Resource = new ResourceModule();
            ModuleLocator.Localization = new LocalizationModule();
            ModuleLocator.Timer = new TimerModule();
            ModuleLocator.Audio = new AudioModule();
            ModuleLocator.Scene = new SceneModule();
            ModuleLocator.GameObjectPool = new GameObjectPoolModule(engine.transform);

            GameObject uiRoot = ModuleLocator.Resource.LoadGameObject("UIRoot");
            uiRoot.name = "UIRoot";
            Object.DontDestroyOnLoad(uiRoot);
            ModuleLocator.UI = new UIModule(uiRoot.transform);

            ModuleLocator.Base = engine.AddComponent<BaseModule>();
        }
    }
}
