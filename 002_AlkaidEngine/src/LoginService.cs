/*
 * Runs the login sequence as a chain of SDK callbacks: login, then a save-version check, then
 * either a save download or a direct entry into the game. Every failing step shows a one-button
 * message box whose action retries that same step. PlayerPrefs keys carry bind state and the local
 * save version between steps and across runs. UpdateLoginStep events report progress. A bind-query
 * callback stores the bind information and then restarts the login.
 */
using System;
using System.IO;
using AlkaidEngine;
using Utility = AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using GameBase;
using Harerush.SDK;
using Harerush.SDK.Generic;
using Harerush.SDK.LoginManager;
using ProtoBuf;
using UnityEngine;

public class LoginService
{
    public static readonly LoginService Instance = new LoginService();

    /// <summary>
    /// Set only by a successful login; the version and save requests pass it on, and EnterGame
    /// copies it to the player system.
    /// </summary>
    public string UserID
    { get; private set; }

    private int _gameDataVersion = 0;
    /// <summary>
    /// Written to the GameDataVersion pref only after the downloaded save has been written to disk.
    /// </summary>
    private int _remoteGameDataVersion = 0;

    /// <summary>
    /// 登录
    /// </summary>
    public void Login()
    {
        GameEvent.Send(AppEvent.UpdateLoginStep, LoginStep.LoginToServer);
        // The login type comes from the stored BindType, and the result arrives in OnLoginResult.
        SDKProvider.Instance.Login(GetLoginType(), OnLoginResult);
    }

    /// <summary>
    /// 查询绑定信息的回调
    /// </summary>
    /// <param name="result"></param>
    private void OnBindQueryResult(Harerush.SDK.BindManager.BindQueryResult result)
    {
        // 查询绑定关系
        if (result.IsSuccess)
        {
            Log.Info($"当前账号绑定关系:{result.Type}, 是否绑定:{result.IsBind}，绑定ID:{result.ThirdId}");
            // A bound account stores its type and third ID for later login-type and save lookups.
            // An unbound one is stored as Play, which GetLoginType maps to NotBinding.
            if (result.IsBind)
            {
                PlayerPrefs.SetInt("BindType", (int)result.Type);
                PlayerPrefs.SetString("Hospial-ThirdID", result.ThirdId);
            }
            else
            {
                // 未绑定时当做游客登陆
                PlayerPrefs.SetInt("BindType", (int)Harerush.SDK.BindManager.BindType.Play);
            }

            // 重新进行登录
            SDKProvider.Instance.Login(GetLoginType(), OnLoginResult);
        }
        else
        {
            Log.Info("查询绑定关系失败:" + result.ErrMsg);
            var message = ModuleLocator.Localization.GetString("9400002");
            ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes,
                message,
                yesAction: () =>
                {
                    SDKProvider.Instance.BindQuery(OnBindQueryResult);
                });
        }
    }

    /// <summary>
    /// 登录接口回调
    /// </summary>
    /// <param name="result"></param>
    private void OnLoginResult(Harerush.SDK.LoginManager.LoginResult result)
    {
        if (result.IsSuccess)
        {
            UserID = result.UserId;
            GameEvent.Send(AppEvent.OnLoginSuccess);
            // The version check runs without being awaited; its outcome arrives through
            // RequestGameDataVersionCallback.
            CheckUserDataVersion().Forget();
        }
        else
        {
            Log.Info($"Login Failed {result.ErrMsg}:{result.ErrCode}");
            var message = ModuleLocator.Localization.GetString("9400002");
            ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes,
                message,
                yesAction: () =>
                {
                    // The retry recomputes the login type from PlayerPrefs, so any bind type
                    // stored meanwhile is used.
                    SDKProvider.Instance.Login(GetLoginType(), OnLoginResult);
                });
        }
    }

    /// <summary>
    /// 请求下载游戏存档
    /// </summary>
    private async UniTaskVoid CheckUserDataVersion()
    {
        GameEvent.Send(AppEvent.UpdateLoginStep, LoginStep.CheckUserData);
        var (thirdID, dataType) = GetThirdIDAndDataType();
        SDKProvider.Instance.RequestGameDataVersion(UserID, thirdID, dataType, RequestGameDataVersionCallback);
    }

    /// <summary>
    /// 获取请求存档版本时，需要的参数
    /// </summary>
    /// <returns></returns>
    private (string thirdID, int dataType) GetThirdIDAndDataType()
    {
        // Example: with no stored third ID this returns ("", 1); with a stored ID "abc" it returns
        // ("abc", 2).
        var thirdID = PlayerPrefs.GetString("Hospial-ThirdID", "");
        int dataType = 1;
        if (!string.IsNullOrEmpty(thirdID))
        {
            dataType = 2;
        }
        return (thirdID, dataType);
    }

    /// <summary>
    /// 请求游戏版本回调
    /// </summary>
    /// <param name="result"></param>
    private void RequestGameDataVersionCallback(Harerush.SDK.GameDataManager.RequestGameDataVersionResult result)
    {
        if (result.IsSuccess)
        {
            // Example: a remote "5" with a local 3 downloads the save. A remote 3 with a local 3
            // or higher keeps the local save and enters the game.
            _remoteGameDataVersion = int.Parse(result.Version);
            _gameDataVersion = PlayerPrefs.GetInt("GameDataVersion", 0);
            Log.Info($"本地存档版本号： {_gameDataVersion}  远程存档版本号： + {_remoteGameDataVersion}");
            if (_remoteGameDataVersion > _gameDataVersion)
            {
                Log.Info("本地存档版本过低，需要更新");
                LoadLoadUserData().Forget();
            }
            else
            {
                // 进入游戏
                EnterGame().Forget();
            }
        }
        else
        {
            Log.Info("RequestGameData " + result.ErrMsg);
            var message = ModuleLocator.Localization.GetString("9400002");
            ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes,
                message,
                yesAction: () =>
                {
                    CheckUserDataVersion().Forget();
                });
        }
    }

    /// <summary>
    /// 请求最新存档Json数据
    /// </summary>
    private async UniTaskVoid LoadLoadUserData()
    {
        var (thirdID, dataType) = GetThirdIDAndDataType();

        GameEvent.Send(AppEvent.UpdateLoginStep, LoginStep.LoadUserData);
        // UniTask.Delay with true waits 100 ms of real time, unaffected by the time scale.
        await UniTask.Delay(100, true);

        SDKProvider.Instance.RequestGameData(UserID, thirdID, dataType, OnRequestGameDataCallback);
    }

    /// <summary>
    /// 下载游戏存档回调
    /// </summary>
    /// <param name="result"></param>
    private void OnRequestGameDataCallback(Harerush.SDK.GameDataManager.RequestGameDataResult result)
    {
        if (result.IsSuccess)
        {
            Log.Info($"获取远端存档数据成功");
            try
            {
                // RecoverFromJson logs and then rethrows, so any parse or write failure reaches
                // this catch, and the retry downloads the save again.
                RecoverFromJson(result.Data);
            }
            catch (Exception)
            {
                var retryMessage = ModuleLocator.Localization.GetString("9400002");
                ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes,
                    retryMessage,
                    yesAction: () =>
                    {
                        LoadLoadUserData().Forget();
                    });
                return;
            }
            // The local version is raised only after RecoverFromJson completed without an
            // exception.
            PlayerPrefs.SetInt("GameDataVersion", _remoteGameDataVersion);
            EnterGame().Forget();
        }
        else
        {
            Log.Info("OnRequestGameDataCallback " + result.ErrMsg);
            
            var message = ModuleLocator.Localization.GetString("9400002"); // 当前网络不稳定，同步数据失败，请重试
            ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes,
                message,
                yesAction: () =>
                {
                    LoadLoadUserData().Forget();
                });
        }
    }

    private Harerush.SDK.LoginManager.LoginType GetLoginType()
    {
        // A missing key defaults to Query. Only Phone, Alipay and Wx map to bound login types;
        // Query, Play and every other value fall through to NotBinding.
        var bindType = (Harerush.SDK.BindManager.BindType)PlayerPrefs.GetInt("BindType", (int)Harerush.SDK.BindManager.BindType.Query);
        switch (bindType)
        {
            case Harerush.SDK.BindManager.BindType.Phone:
                return Harerush.SDK.LoginManager.LoginType.BindMobile;
            case Harerush.SDK.BindManager.BindType.Alipay:
                return Harerush.SDK.LoginManager.LoginType.BindAli;
            case Harerush.SDK.BindManager.BindType.Wx:
                return Harerush.SDK.LoginManager.LoginType.BindWx;
        }
        return Harerush.SDK.LoginManager.LoginType.NotBinding;
    }

    /// <summary>
    /// 进入游戏
    /// </summary>
    private async UniTaskVoid EnterGame()
    {
        // Game systems and the simulator are initialized before the player's UserID is assigned.
        // BuildSimulateWorld is not awaited, so the save task starts without waiting for the world
        // to finish building.
        BIReporter.OnEvent_role_login();

        // 游戏系统初始化
        GameSystemLocator.Init();
        
        // 初始化场景模拟器
        SimulateDirector.Instance.Init();

        SDKProvider.Instance.InitPurchase();

        GameSystemLocator.PlayerSystem.UserID = UserID;
        
        // Waits 200 ms of real time, unaffected by the time scale.
        await UniTask.Delay(200, true);

        SimulateDirector.Instance.BuildSimulateWorld().Forget();

        // 进入游戏时启动存档任务
        GameSystemLocator.SaveDataSystem.StartupSaveTask();

        UserPropertiesReporter.ReportLastLoginEvent();
    }

    /// <summary>
    /// An empty or null JSON string produces a new save filled with initial data; otherwise the
    /// JSON is deserialized. The object is then written as protobuf binary to playerData.save in
    /// the persistent data path, and FileMode.Create replaces any existing file.
    /// </summary>
    private void RecoverFromJson(string json)
    {
        try
        {
            PlayerSaveData playerSaveData = null;
            if (!string.IsNullOrEmpty(json))
            {
                playerSaveData = Utility.Json.ToObject<PlayerSaveData>(json);
            }
            else
            {
                Log.Warning("来自远端的存档数据为空, 初始化为新存档");
                playerSaveData = new PlayerSaveData();
                playerSaveData.BuildSaveData();
                playerSaveData.FillInitSaveData();
            }

            // If deserialization yields null, nothing is written and no exception is raised, so
            // the caller still raises the version and enters the game.
            if (playerSaveData != null)
            {
                string fileName = "playerData.save";
                var filePath = Path.Combine(Application.persistentDataPath, fileName);
                using (var fileStream = new FileStream(Utility.Path.GetRegularPath(filePath), FileMode.Create, FileAccess.Write))
                {
                    Serializer.Serialize(fileStream, playerSaveData);
                }
            }
        }
        catch (Exception exception)
        {
            Log.Warning("Load settings failure with exception '{0}'.", exception);
            // Rethrowing after the log lets OnRequestGameDataCallback show its retry box instead
            // of raising the version.
            throw;
        }
    }
}
