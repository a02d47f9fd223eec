/*
 * Wraps the Harerush SDK's PlatformManager in one lazily created singleton, through which game
 * code reaches ads, purchases, login, account binding, cloud save data, ratings, redeem codes,
 * clipboard and analytics. Most methods forward straight to PlatformManager.GetInstance. The rest
 * add analytics and message boxes around reward ads, retry product-list queries with growing
 * delays, and save bind results to PlayerPrefs before broadcasting AppEvent.BindThirdResult. A
 * successful InitPurchase triggers the shop system's QueryProductList, and product lists from
 * GetProductListWithRetry reach the shop system only on success. Shared state sits in static
 * fields: the instance, one StringBuilder reused by every tracking method, and the ad start time.
 */
using System;
using System.Text;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using Harerush.SDK;
using UnityEngine;

internal class SDKProvider
{
    private static SDKProvider _sdkProvider;
    /// <summary>
    /// Shared by TrackEvent, TrackAFEvent, TrackFirebaseEvent and TrackFacebookEvent. Each clears
    /// it before building, so a call only sees its own prefix and name.
    /// </summary>
    private static StringBuilder _stringBuilder = new StringBuilder();
    /// <summary>
    /// The millisecond timestamp at which the running ad started, for ad_end's duration.
    /// </summary>
    private static long _adStartTime = 0;
    /// <summary>
    /// Counts product-list attempts in the current retry run; it returns to zero only when a
    /// request succeeds.
    /// </summary>
    private int _GetProductListTryTimes = 0;


    private SDKProvider(){}

    public static SDKProvider Instance
    {
        get
        {
            if (_sdkProvider == null)
            {
                _sdkProvider = new SDKProvider();
            }

            return _sdkProvider;
        }
    }

    public void InitSDK(Action<bool,string> callback)
    {
        PlatformManager.GetInstance.InitSDK(callback, Debug.isDebugBuild);
    }

    public void AdaptiveNotchScreen()
    {
        if (PlatformManager.GetInstance.IsNotchScreen())
        {
            SafeTop.SetNotchHeight((float)PlatformManager.GetInstance.GetNotchScreenHeight());
        }
    }

    public void Login(LoginManager.LoginType loginType, Action<LoginManager.LoginResult> callback)
    {
        PlatformManager.GetInstance.Login(loginType, callback);
    }

    public void PlayRewardAd(string reason, Action<AdsManager.MaxRewardAdsResult> callback)
    {
        // For the three ad positions FirstPlayImmediately knows, the first request per save
        // completes at once with a synthetic Complete result and revenue "5.0". No ad is shown,
        // and none of the ad analytics below are sent.
        if (FirstPlayImmediately(reason))
        {
            callback?.Invoke(new AdsManager.MaxRewardAdsResult(){State = AdsManager.MaxRewardAdsReturnState.Complete, Revenue = "5.0"});
            return;
        }

        // When no ad is ready, the player gets a message box and the callback is never called, so
        // callers cannot count on a reply in this case.
        if (!PlatformManager.GetInstance.IsRewardAdsReady())
        {
            string noInternetWarning = ModuleLocator.Localization.GetString("9400001");
            ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes, noInternetWarning, () =>
            {
                return;
            });
            return;
        }
        
        if(Debug.isDebugBuild)
            Log.Info("PlayRewardAd:" + reason);
        PlatformManager.GetInstance.PlayRewardAds(reason,(result =>
        {
            if(Debug.isDebugBuild)
                Log.Info("PlayRewardAD result:" + result.State);
            // The platform calls this lambda for each ad state it reports, and every state, Click
            // and Start included, is then forwarded to the callback. Callers must check State
            // before granting a reward.
            switch (result.State)
            {
                case AdsManager.MaxRewardAdsReturnState.Click:
                    BIReporter.OnEvent_ad_buttonclick(reason);
                    break;
                case AdsManager.MaxRewardAdsReturnState.Start:
                    // Recorded at Start so the Complete branch can pass it to ad_end. A Complete
                    // with no Start before it in this run reuses the earlier value, or 0.
                    _adStartTime = TimeUtil.GetCurrentTimestampInMilliseconds();
                    BIReporter.OnEvent_ad_start(reason);
                    break;
                
                case AdsManager.MaxRewardAdsReturnState.Complete:
                    BIReporter.OnEvent_ad_end(reason,result.Revenue,_adStartTime);
                    //用户首次观看广告-需要按产品要求上报
                    if (PlayerPrefs.GetInt("firstPlayAD",0) == 0)
                    {
                        PlayerPrefs.SetInt("firstPlayAD",1);
                        TrackAFEvent("af_ad_viewer");
                        TrackFacebookEvent("fb_mobile_ad_viewer");
                    }
                    TrackAFEvent("af_ad_impressiom");
                    TrackFacebookEvent("fb_mobile_ad_impressiom");
                    TrackFirebaseEvent("ad_impression");
                    //af上报广告收益
                    string revenueJsonStr = "{\"revenue\":\"" + result.Revenue + "\"}";
                    TrackAFEvent("af_ad_impressiom revenue", revenueJsonStr);
                    TrackFacebookEvent("fb_mobile_ad_impressiom revenue", revenueJsonStr);
                    break;
                
                //无广告可看
                case AdsManager.MaxRewardAdsReturnState.NoFill:
                    // NoFill shows the same localized text as the not-ready case, but here the
                    // callback is still called below with the NoFill result.
                    string noFillWarning = ModuleLocator.Localization.GetString("9400001");
                    ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes, noFillWarning, () =>
                    {
                        return;
                    });
                    break;
            }
            callback.Invoke(result);
        }));
    }

    public void InitPurchase()
    {
        PlatformManager.GetInstance.InitPurchase(InitPurchaseResult);

    }

    void InitPurchaseResult(bool success, string error)
    {
        if (success)
        {
            Log.Info("InitPurchaseResult success");
            // The product list is queried only after purchase init succeeds; a failed init is just
            // logged and nothing retries it.
            GameSystemLocator.ShopSystem.QueryProductList();
        }
        else
        {
            Log.Error("InitPurchaseResult failed");
        }
    }

    public async UniTaskVoid GetProductListWithRetry(string productIds)
    {
        // Trace: attempt 1 runs at once, and each retry waits the counter squared in seconds: 1,
        // then 4, then 9. When the counter reaches 4, the call returns without a request, so a run
        // makes at most four requests.
        if (_GetProductListTryTimes > 3) return;
        if (_GetProductListTryTimes != 0)
        {
            await UniTask.WaitForSeconds(_GetProductListTryTimes * _GetProductListTryTimes);
        }
        
        // Each attempt increments the counter, so the retry limit and backoff advance per failure.
        _GetProductListTryTimes++;
        PlatformManager.GetInstance.GetProductList(productIds, result =>
        {
            GetProductListResult(result);
            if (result.IsSuccess)
            {
                _GetProductListTryTimes = 0;
            }
            else
            {
                GetProductListWithRetry(productIds).Forget();
            }
        });
    }

    void GetProductListResult(PayManager.PurchaseProductListResult result)
    {
        if (result.IsSuccess)
        {
            GameSystemLocator.ShopSystem.QueryProductListResult(result);
        }
        else
        {
            Log.Warning("GetProductList failed");
            if (string.IsNullOrEmpty(result.ErrMsg))
            {
                Log.Warning("查询产品列表失败，但未返回错误信息");
            }
        }
    }

    public void Purchase(string productId,string price,Action<PayManager.PurchasePayResult> callback)
    {
        // PlatformManager receives the product id at index 0 and the price at index 1.
        string[] purchaseInfoArr = {productId, price};
        PlatformManager.GetInstance.Purchase(purchaseInfoArr,callback);
    }

    public void QueryOrder(Action<PayManager.PurchaseQueryOrderResult> callback)
    {
        Log.Info("执行查询待补的订单");
        PlatformManager.GetInstance.QueryOrder(callback);
    }

    
    public void SetUserProperties(){}

    public void TrackEvent(string eventName, string eventParam)
    {
        _stringBuilder.Clear();
        // Each tracking method prefixes the event name with its channel tag and a comma. For
        // example, TrackAFEvent("af_ad_viewer") sends "af,af_ad_viewer" with an empty parameter
        // string.
        _stringBuilder.Append("ta,");
        _stringBuilder.Append(eventName);
        PlatformManager.GetInstance.Track(_stringBuilder.ToString(),eventParam);
    }

    public void TrackAFEvent(string eventName, string eventParam="")
    {
        _stringBuilder.Clear();
        _stringBuilder.Append("af,");
        _stringBuilder.Append(eventName);
        PlatformManager.GetInstance.Track(_stringBuilder.ToString(),eventParam);
    }
    
    public void TrackFirebaseEvent(string eventName, string eventParam="")
    {
        _stringBuilder.Clear();
        _stringBuilder.Append("firebase,");
        _stringBuilder.Append(eventName);
        PlatformManager.GetInstance.Track(_stringBuilder.ToString(),eventParam);
    }
    
    public void TrackFacebookEvent(string eventName, string eventParam="")
    {
        _stringBuilder.Clear();
        _stringBuilder.Append("facebook,");
        _stringBuilder.Append(eventName);
        PlatformManager.GetInstance.Track(_stringBuilder.ToString(),eventParam);
    }

    public void UploadGameData(string gameData, string userId, string versoin, Action<GameDataManager.UploadGameDataResult> callback)
    {
        PlatformManager.GetInstance.UploadGameData(gameData,userId,versoin,callback);
    }    

    public void RequestGameData(string userId,string thirdId,int type,Action<GameDataManager.RequestGameDataResult> callback)
    {
        PlatformManager.GetInstance.RequestGameData(userId, thirdId, type, callback);
    }

    public void RequestGameDataVersion(string userID, string thirdID, int type, Action<GameDataManager.RequestGameDataVersionResult> callback)
    {
        PlatformManager.GetInstance.RequestGameDataVersion(userID, thirdID, type, callback);
    }

    public void DeleteGameData(string userId, Action<GameDataManager.DeleteGameDataResult> callback)
    {
        PlatformManager.GetInstance.DeleteGameData(userId,callback);
    }

    public void ShowRatingView(bool isShowRealPopup, string title, string content, string filledColor)
    {
        PlatformManager.GetInstance.ShowRatingView(isShowRealPopup, title, content, filledColor);
    }

    public void GetRedeemCodeSwitch()
    { }

    public void UseRedeemCode(string userId,string code ,Action<RedeemCodeManager.UseRedeemCodeResult> callback)
    {
        PlatformManager.GetInstance.UseRedeemCode(userId,code,callback);
    }

    public void ShowReview(string reviewTitle, string reviewMessage)
    {
    }

    public void GetCommonConfigs()
    {
    }

    public void BindThirdAccount(BindManager.BindType bindType)
    {
        Log.Info($"开始绑定三方账号：{bindType}");
        PlatformManager.GetInstance.Bind(bindType, BindResult);
    }

    public void BindQuery(Action<BindManager.BindQueryResult> callback)
    {
        PlatformManager.GetInstance.BindQuery(callback);
    }

    void BindResult(BindManager.BindResult result)
    {
        if (result.IsSuccess)
        {
            // BindType stores the enum's int value, and the third-party id goes under
            // "Hospial-ThirdID" as spelled; readers must use the same keys.
            PlayerPrefs.SetInt("BindType" , (int)result.Type);
            PlayerPrefs.SetString("Hospial-ThirdID" ,result.ThirdId);
            Log.Info($"当前账号绑定关系:{result.Type}, 是否绑定:{result.IsSuccess}，绑定ID:{result.ThirdId}");
            GameEvent.Send(AppEvent.BindThirdResult, result);
        }
        else
        {
            Log.Info("绑定结果:" + result.ErrCode + " + " + result.ErrMsg);
            // Error code 6001 offers a rebind through BindChange, and 6002 only shows a notice.
            // Any other code is logged with no message to the player.
            switch (result.ErrCode)
            {
                case "6001":
                    ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.YesNo
                        , ModuleLocator.Localization.GetString("9500025")
                        , () =>
                        {
                                 // Runs only if the player confirms the YesNo box; the result
                                 // arrives in BindChangeResult.
                                 PlatformManager.GetInstance.BindChange(BindChangeResult);
                        });
                    break;
                case "6002":
                    ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes
                        , "当前设备uid已经绑定过其他第三方账号"
                        , () =>
                        {
                            return;
                        });
                    break;
            }
        }
    }

    void BindChangeResult(BindManager.BindChangeResult result)
    {
        if (result.IsSuccess)
        {
            PlayerPrefs.SetInt("BindType" , (int)result.Type);
            PlayerPrefs.SetString("Hospial-ThirdID" ,result.ThirdId);
            Log.Info($"当前账号绑定关系:{result.Type}, 是否绑定:{result.IsSuccess}，绑定ID:{result.ThirdId}");
            GameEvent.Send(AppEvent.BindThirdResult, result);
            ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes
                , ModuleLocator.Localization.GetString("9500032")
                , () =>
                {
                    // Once the player confirms, GameDataVersion is set to 0 and the app quits, so
                    // nothing after the rebind runs in this session. A failed rebind does nothing
                    // at all.
                    PlayerPrefs.SetInt("GameDataVersion",0);
                    Application.Quit();
                });
        }
        
    }

    public void SetClipboard(string text)
    {
        PlatformManager.GetInstance.SetClipboard(text);
    }

    bool FirstPlayImmediately(string adPosition)
    {
        // Maps each listed ad position string to one save-data event mask bit; any other position
        // returns false at once.
        int eventMaskForAD = 0;
        switch (adPosition)
        {
            case "政府补贴":
                eventMaskForAD = EventMask.WatchedGovernmentSubsidyAD;
                break;
            case "技能培训项目":
                eventMaskForAD = EventMask.WatchedStaffDevelopmentAD;
                break;
            case "双倍研究点":
                eventMaskForAD = EventMask.WatchedDoubleRPAD;
                break;
            default:
                return false;
        }

        // The bit is set and the data marked dirty on first use, so each of the three positions
        // gets one free completion per save.
        if (!GameSystemLocator.SaveDataSystem.CheckEventMask(eventMaskForAD))
        {
            GameSystemLocator.SaveDataSystem.SetEventMask(eventMaskForAD);
            GameSystemLocator.SaveDataSystem.SetDataDirty();
            return true;
        }

        return false;
    }
}
