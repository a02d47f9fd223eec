namespace AlkaidEngine
{
    /// <summary>
    /// The engine's modules, made by EngineLauncher.Setup.
    /// </summary>
    public static class ModuleLocator
    {
        public static UIModule UI { get; internal set; }
        public static LocalizationModule Localization { get; internal set; }
        public static GameObjectPoolModule GameObjectPool { get; internal set; }
        public static TimerModule Timer { get; internal set; }
        public static ResourceModule Resource { get; internal set; }
        public static AudioModule Audio { get; internal set; }
        public static SceneModule Scene { get; internal set; }

        /// <summary>
        /// The engine's root component; it compares equal to null once the engine is destroyed.
        /// </summary>
        public static BaseModule Base { get; internal set; }
    }
}
