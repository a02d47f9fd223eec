/*
 * Shows pending earnings of one of two kinds, picked by casting UserData to EarningType on each
 * refresh: research points, or offline gold, which also covers any other value. The refresh fills
 * the title, icon, time cap, amount and progress for that kind. For research points, OnUpdate
 * keeps the progress current about once a second. Claim, or a completed rewarded ad through the
 * double button, goes through ClaimOfflineReward, which disables both buttons first. A shortcut
 * closes the view and scrolls the shop to its offline shelf; it is shown while any offline shelf
 * item is still unowned.
 */
using AlkaidEngine;
using Harerush.SDK;
using Harerush.SDK.AdsManager;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

[View(UILayer.Top, "UP_OfflineEarningView", false, 10)]
public class OfflineEarningView : UIView
{
    private Button _btnTapToClose;
    private TextMeshProUGUI _textTitle;
    private Image _imgProgressbg;
    private Image _imgProgress;
    private TextMeshProUGUI _textProgress;
    private TextMeshProUGUI _textCollectionTime;
    private Button _btnRaiseTimeLimit;
    private Image _imgIcon;
    private TextMeshProUGUI _textAccumulatedPoint;
    private TextMeshProUGUI _textProduceSpeed;
    private Button _btnDouble;
    private Button _btnClaim;
    private TextMeshProUGUI _textCuredText;
    private Button _btnGetMoreOfflineOften;
    /// <summary>
    /// Seconds left until OnUpdate next reads the accumulate time; it is reset to 1 after each
    /// read.
    /// </summary>
    private float _refreshRemainTime;
    /// <summary>
    /// Holds the pending amount on display, which is research points or offline gold depending on
    /// _earningType.
    /// </summary>
    private int _lastResearchPoint;
    private EarningType _earningType;

    public override void BindScriptComponent()
    {
        // 获取组件
        this._textTitle = FindChildComponent<TextMeshProUGUI>($"m_textTitle");
        this._btnTapToClose = FindChildComponent<Button>($"m_btnTapToClose");
        this._imgProgressbg = FindChildComponent<Image>($"ProgressBar/m_imgProgressbg");
        this._imgProgress = FindChildComponent<Image>($"ProgressBar/m_imgProgress");
        this._textProgress = FindChildComponent<TextMeshProUGUI>($"ProgressBar/m_textProgress");
        this._textCollectionTime = FindChildComponent<TextMeshProUGUI>($"m_textCollectionTime");
        this._btnRaiseTimeLimit = FindChildComponent<Button>($"m_btnRaiseTimeLimit");
        this._imgIcon = FindChildComponent<Image>($"ResearchContent/m_imgIcon");
        this._textAccumulatedPoint = FindChildComponent<TextMeshProUGUI>($"ResearchContent/m_textAccumulatedPoint");
        this._textProduceSpeed = FindChildComponent<TextMeshProUGUI>($"m_textProduceSpeed");
        this._btnDouble = FindChildComponent<Button>($"Operate/m_btnDouble");
        this._btnClaim = FindChildComponent<Button>($"Operate/m_btnClaim");
        this._btnGetMoreOfflineOften = FindChildComponent<Button>("GetMoreOfflineOften");
        // 绑定事件回调
        this._btnTapToClose.onClick.AddListener(OnClick_btnTapToCloseBtn);
        this._btnRaiseTimeLimit.onClick.AddListener(OnClick_btnRaiseTimeLimitBtn);
        this._btnClaim.onClick.AddListener(OnClick_btnClaimBtn);
        this._btnDouble.onClick.AddListener(OnClick_btnDoubleBtn);
        this._btnGetMoreOfflineOften.onClick.AddListener(OnClickGetMoreOfflineOften);
        // The raise-limit button starts hidden, and nothing in this view shows it again.
        _btnRaiseTimeLimit.gameObject.SetActive(false);
    }

    public override void OnRefresh()
    {
        // UserData is unboxed to EarningType, so the view must be opened with that value as its
        // argument.
        _earningType = (EarningType)UserData;
        if (_earningType == EarningType.ResearchPoint)
        {
            RefreshWhenEarningTypeIsResearchPoint();
        }
        else
        {
            RefreshWhenEarningTypeIsOfflineDollar();
        }
        RefreshGetOfflineOftenTips();
    }

    /// <summary>
    /// The shortcut to the shop shows while at least one OffLineShelf shop item has a count
    /// of zero, and hides once every one is owned.
    /// </summary>
    private void RefreshGetOfflineOftenTips()
    {
        List<GameConfig.ShopConfig> additionShopConfigs = GameBase.Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList;
        bool IsAllPurchased = true;
        foreach (GameConfig.ShopConfig config in additionShopConfigs)
        {
            if (config.ShelfType == GameConfig.ShelfType.OffLineShelf && GameSystemLocator.PlayerSystem.GetItemCount(config.GoodsId) == 0)
            {
                IsAllPurchased = false;
                break;
            }
        }

        if (IsAllPurchased)
        {
            _btnGetMoreOfflineOften.gameObject.SetActive(false);
        }
        else
        {
            _btnGetMoreOfflineOften.gameObject.SetActive(true);
        }
    }

    public override void OnUpdate()
    {
        // The gold path fills its progress once in OnRefresh, and only research points keep
        // updating.
        if (_earningType != EarningType.ResearchPoint)
            return;
        // Counts GameTime down so that the reads below run about once per second instead of every
        // frame.
        if (_refreshRemainTime > 0f)
        {
            _refreshRemainTime -= GameTime.DeltaTime;
            return;
        }

        _refreshRemainTime = 1f;
        int accumulateTime = GameSystemLocator.PlayerSystem.GetResearchPointsAccumulateTime();
        _textProgress.text = accumulateTime.FormatSecondsToHHMMSS();
        // The float cast keeps the ratio fractional: 1800 of 3600 seconds gives a fill of 0.5.
        _imgProgress.fillAmount = (float)accumulateTime / GameSystemLocator.PlayerSystem.GetResearchPointsAccumulateMaxTime();

        // The pending total is re-read only when the accumulated seconds land on a multiple of 30,
        // which matches the per-30s rate in the speed label.
        if (accumulateTime % 30 == 0)
        {
            _lastResearchPoint = GameSystemLocator.PlayerSystem.GetPendingClaimResearchPoints();
            _textAccumulatedPoint.text = _lastResearchPoint.ToString();
        }
    }


    private void RefreshWhenEarningTypeIsResearchPoint()
    {
        _textTitle.text = ModuleLocator.Localization.GetString("9000022");  //收取研究点
        GameConfig.ItemConfig itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get((int)ItemID.ResearchPoint);
        _imgIcon.SetSprite(itemConfig.Icon);
        int accumulateMaxTime = GameSystemLocator.PlayerSystem.GetResearchPointsAccumulateMaxTime();
        // Integer division turns the cap into whole hours: 7200 seconds gives 2 and 5400 gives 1.
        _textCollectionTime.text = ModuleLocator.Localization.GetString("9000018", accumulateMaxTime / 3600);
        _lastResearchPoint = GameSystemLocator.PlayerSystem.GetPendingClaimResearchPoints();
        _textAccumulatedPoint.text = _lastResearchPoint.ToString();
        this._textProduceSpeed.text = $"{GameSystemLocator.PlayerSystem.GetTotalResearchPointProduceSpeed()}/30s";
    }

    private void RefreshWhenEarningTypeIsOfflineDollar()
    {
        _textTitle.text = ModuleLocator.Localization.GetString("9000021");
        GameConfig.ItemConfig itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get((int)ItemID.Gold);
        _imgIcon.SetSprite(itemConfig.Icon);
        // The production-rate label has no meaning for gold, so it is disabled on this path.
        _textProduceSpeed.enabled = false;
        int offlineMaxTime = GameSystemLocator.PlayerSystem.GetMaxOfflineTime();
        _textCollectionTime.text = ModuleLocator.Localization.GetString("9000018", offlineMaxTime / 3600);
        _lastResearchPoint = GameSystemLocator.OfflineRewardSystem.PendingClaimDollar;
        this._textAccumulatedPoint.text = $"+{_lastResearchPoint}";
        // Multiplied by 60 to get seconds for the formatting and for the ratio against
        // offlineMaxTime: 90 gives 5400 seconds, which is a fill of 0.75 against a 7200-second
        // cap.
        int accumulateTime = GameSystemLocator.OfflineRewardSystem.AccumulateOfflineTime * 60;
        _textProgress.text = accumulateTime.FormatSecondsToHHMMSS();
        _imgProgress.fillAmount = (float)accumulateTime / offlineMaxTime;
    }

    // 提升累计时间上限
    private void OnClick_btnRaiseTimeLimitBtn()
    {
    }

    private void OnClick_btnTapToCloseBtn()
    {
        // Tapping outside closes only the research point view; the gold view ignores the tap.
        if (_earningType == EarningType.ResearchPoint)
        {
            Close();
        }
    }

    private void OnClick_btnClaimBtn()
    {
        ClaimOfflineReward();
        // The amount label is zeroed at once, while the gold path's actual claim waits for its
        // animation to finish.
        this._textAccumulatedPoint.text = "0";
    }

    private void OnClick_btnDoubleBtn()
    {
        // The placement label passed to the ad depends on the earning type; the reward is granted
        // only in PlayADCallBack.
        SDKProvider.Instance.PlayRewardAd(_earningType == EarningType.ResearchPoint ? "双倍研究点" : "离线双倍奖励", PlayADCallBack);
    }

    private void OnClickGetMoreOfflineOften()
    {
        Close();
        ModuleLocator.UI.ShowUI<ShopView>();
        GameEvent.Send(ShoppingEvent.OnScrollMove, (int)ShoppingScrollIndex.OffLineShelf);
    }

    private void PlayADCallBack(MaxRewardAdsResult result)
    {
        // An error shows a localized message box with an empty confirm action. Any state other
        // than Error or Complete does nothing, so the buttons stay usable.
        switch (result.State)
        {
            case MaxRewardAdsReturnState.Error:
                string notAdMaterialTips = ModuleLocator.Localization.GetString("9400001");
                ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes, notAdMaterialTips, () =>
                {

                });
                break;
            case MaxRewardAdsReturnState.Complete:
                ClaimOfflineReward(true);
                break;
        }
    }

    private void ClaimOfflineReward(bool watchedAD = false)
    {
        // Both buttons are disabled before the claim so that neither can be tapped again.
        _btnDouble.interactable = false;
        _btnClaim.interactable = false;
        if (_earningType == EarningType.ResearchPoint)
        {
            // watchedAD is true only when this call comes from a completed ad.
            GameSystemLocator.PlayerSystem.ClaimResearchPoints(watchedAD);
            Close();
        }
        else
        {
            // The gold claim runs in the animation's completion callback, so the reward is granted
            // after the animation that starts from _imgIcon.
            GameSystemLocator.RewardAnimationSystem.AddItem(this, _imgIcon.rectTransform, 1, 10, () =>
            {
                GameSystemLocator.OfflineRewardSystem.ClaimOfflineReward(watchedAD);
            }, 800);

        }
    }
}
