/*
 * Starts game logic from a static entry point. Entrance gets the GameApp singleton and runs
 * StartGameLogic, which hooks late-update and pause callbacks into MonoEventDriver, registers
 * localized text, shows the login view and then initializes the SDK. Login only begins from the
 * SDK callback, after a successful init.
 */
using AlkaidEngine;
using AlkaidEngine.Utility;
using GameBase;

/// <summary>
/// 游戏的主要类
/// </summary>
public class GameApp : Singleton<GameApp>
{
    public static void Entrance(object[] objects)
    {
        Log.Warning("======= 启动游戏逻辑 =======");
        
        Singleton<GameApp>.Instance.StartGameLogic();
    }
    
    private void StartGameLogic()
    {
        // GameApp is no MonoBehaviour, so its frame methods are joined to the engine's frame loop.
        MonoEventDriver.AddLateUpdateListener(LateUpdate);
        MonoEventDriver.AddOnApplicationPauseListener(OnApplicationPause);

        // Each localization row registers its English text under its key. This runs before any UI
        // is shown.
        foreach (var locbase in Singleton<ConfigProvider>.Instance.Tables.LocalizationConfigTable.DataList)
        {
            ModuleLocator.Localization.AddRawString(locbase.Key, locbase.TextEn);
        }
        
        ModuleLocator.UI.ShowUI<LoginView>();

        SDKProvider.Instance.InitSDK((success, result) =>
        {
            // On a failed init the callback does nothing more, so login does not start from here.
            if (success)
            {
                BIReporter.OnGameStartup();
                SDKProvider.Instance.SetUserProperties();
                SDKProvider.Instance.AdaptiveNotchScreen();
                LoginService.Instance.Login();
            }
        });
    }

    public static void Shutdown(ShutdownType shutdownType)
    {
        // Only Quit acts; None and Restart return at once.
        if (shutdownType == ShutdownType.None)
        {
            return;
        }
        if (shutdownType == ShutdownType.Restart)
        {
            return;
        }
        if (shutdownType == ShutdownType.Quit)
        {
            UnityEngine.Application.Quit();
        }
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    private void FixedUpdate()
    {
        
    }

    private void LateUpdate()
    {
        // Marks the start of a game-time frame, once per engine late update.
        GameTime.StartFrame();
    }

    private void OnDestroy()
    {
        
    }
    
    private void OnDrawGizmos()
    {
        
    }
    
    private void OnApplicationPause(bool isPause)
    {
        
    }
}
