/*
 * Popup listing three recruitment candidates for one staff member's type, with a countdown to the
 * next timed refresh and a button to refresh early. OnRefresh takes the Staff from userDatas[0],
 * reads that type's candidate list from the recruitment system and fills the three
 * CandidateInfoWidget cards. An early refresh, free during the guide and otherwise after a
 * completed reward ad, regenerates the list and refills the cards one after another with
 * animation, under a cancellation source that OnDestroy cancels. OnUpdate watches the countdown
 * and regenerates the list when it runs out; gold changes recolor the card costs.
 */
using AlkaidEngine;
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Harerush.SDK;
using Harerush.SDK.AdsManager;

[View(UILayer.Normal, "UP_CandidatesView")]
public class CandidatesView : UIView
{
    private CurrencyWidget _currencyWidget;
    /// <summary>
    /// Fixed at three cards; the loops below read candidate indexes 0 to 2, so each list must hold
    /// at least three candidates.
    /// </summary>
    private CandidateInfoWidget[] _candidateInfoWidgets = new CandidateInfoWidget[3];
    
    private Button _btnClose;
    private TextMeshProUGUI _textTitle;
    private TextMeshProUGUI _textRefreshTime;
    private Button _btnRefresh;
    private Image _imgVideoIcon;
    private TextMeshProUGUI _textCount;
    private TextMeshProUGUI _textTapToClose;
    
    //数据
    private Staff _staff; //员工
    private long _nextRefreshTime; //下次刷新时间
    private CancellationTokenSource _cancellationTokenSource;
    private float _updateInterval; //更新时间

    public override void BindScriptComponent()
    {
        _btnClose = FindChildComponent<Button>("m_btnClose");
        _textTitle = FindChildComponent<TextMeshProUGUI>("img_PopupBg/img_PopupTitle/m_textTitle");
        _textRefreshTime = FindChildComponent<TextMeshProUGUI>("img_PopupBg/StaffContent/m_textRefreshTime");
        _btnRefresh = FindChildComponent<Button>("img_PopupBg/StaffContent/m_btnRefresh");
        _imgVideoIcon = FindChildComponent<Image>("img_PopupBg/StaffContent/m_btnRefresh/m_imgVideoIcon");
        _textCount = FindChildComponent<TextMeshProUGUI>("img_PopupBg/StaffContent/m_btnRefresh/m_textCount");
        _textTapToClose = FindChildComponent<TextMeshProUGUI>("m_textTapToClose");

        _btnClose.onClick.AddListener(OnClick_btnCloseBtn);
        _btnRefresh.onClick.AddListener(OnClick_btnRefreshBtn);
    }
    
    private void OnClick_btnCloseBtn()
    {
        Close();
    }
    
    private void OnClick_btnRefreshBtn()
    {
        // During the guide the refresh is free; otherwise the list is regenerated only when the
        // reward ad ends in Complete, so any other ad result changes nothing.
        if (GameSystemLocator.GuideSystem.IsGuiding())
        {
            GameSystemLocator.StaffRecruitmentSystem.GenerateCandidatesList(_staff.StaffType, true);
            RefreshCandidate(true);
        }
        else
        {
            SDKProvider.Instance.PlayRewardAd("刷新候选人", result =>
            {
                if (result.State == MaxRewardAdsReturnState.Complete)
                {
                    GameSystemLocator.StaffRecruitmentSystem.GenerateCandidatesList(_staff.StaffType, true);
                    RefreshCandidate(true);
                }
            });
        }
    }

    public override void BindMemberProperty()
    {
        // Cards bind to the children m_StaffInfo_0 to m_StaffInfo_2 under the content node.
        for (var i = 0; i < 3; i++)
        {
            _candidateInfoWidgets[i] =
                CreateWidget<CandidateInfoWidget>(rectTransform.Find($"img_PopupBg/StaffContent/Content/m_StaffInfo_{i}")
                    .gameObject);
        }

        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget");
    }

    public override void RegisterEvent()
    {
        // Any gold change recolors each card's cost, keeping affordability current without a full
        // refresh.
        AddUIEvent(ItemEvent.OnGoldChanged, RefreshCostColor);
    }

    public override void OnRefresh()
    {
        _currencyWidget.OnRefresh();

        // Callers must pass the Staff as the first user data item; its StaffType selects both the
        // candidate list and the type config.
        _staff = (Staff) userDatas[0];
        
        RefreshCandidate(false);
    }
    
    public override void OnDestroy()
    {
        // Stops a staggered refresh that is still waiting, so it does not touch the cards after
        // the view is gone.
        _cancellationTokenSource?.Cancel();
        _cancellationTokenSource?.Dispose();
        _cancellationTokenSource = null;
    }

    void RefreshCandidate(bool isRefreshByAD = false)
    {
        // Returns early once the view's GameObject has been destroyed, so a late call such as the
        // ad callback does nothing.
        if (gameObject == null) return;

        CandidatesList candidateList = GameSystemLocator.StaffRecruitmentSystem.GetCandidatesList(_staff.StaffType);
        // Cached for the countdown in OnUpdate.
        _nextRefreshTime = candidateList.NextRefreshTime;

        var staffType = Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(_staff.StaffType);

        if (isRefreshByAD)
        {
            // Cancels a staggered refresh still in progress before starting another, so two runs
            // never fill the cards at once; linking to SimulateDirector.CancelToken means
            // cancelling that token stops the new run too.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(SimulateDirector.CancelToken);
            DelayRefreshWidget(candidateList.CandidateInfos[0], candidateList, staffType, _cancellationTokenSource.Token).Forget();
            return;
        }
        
        // A plain refresh fills all three cards at once with no token.
        for (var i = 0; i < 3; i++)
        {
            _candidateInfoWidgets[i].RefreshWidget(_staff, candidateList.CandidateInfos[i], staffType, isRefreshByAD, CancellationToken.None);
        }
    }
    
    private async UniTaskVoid DelayRefreshWidget(CandidateInfo info, CandidatesList candidateList, StaffTypeInfoConfig staffTypeInfoConfig, CancellationToken clt)
    {
        // Each card waits 0.1 s after the previous one, then runs its own 0.15 s animation delay,
        // so card data appears at about 0.25, 0.35 and 0.45 s.
        for (var i = 0; i < 3; i++)
        {
            await UniTask.WaitForSeconds(0.1f, true, cancellationToken: clt);
            _candidateInfoWidgets[i].RefreshWidget(_staff, candidateList.CandidateInfos[i], staffTypeInfoConfig, true, clt);
        }
    }
    
    public override void OnUpdate()
    {
        if (_updateInterval > 0) return;
        
        _updateInterval -= GameTime.UnscaledDeltaTime;
        // Seconds left until the stored refresh time, both in timestamp seconds.
        var seconds = _nextRefreshTime - TimeUtil.GetCurrentTimestampInSeconds();

        // At zero the list is regenerated and OnRefresh reloads everything, including a new
        // _nextRefreshTime, so the countdown restarts on the next update.
        if ((int)seconds <= 0)
        {
            GameSystemLocator.StaffRecruitmentSystem.GenerateCandidatesList(_staff.StaffType, false);
            OnRefresh();
            return;
        }
        
        // Remaining time is truncated to whole seconds and shown as hours, minutes and seconds.
        _textRefreshTime.text = "Refresh after: <color=#11A20E> " + ((int)seconds).FormatSecondsToHHMMSS() + "</color>";
    }
    
    private void RefreshCostColor()
    {
        for (var i = 0; i < 3; i++)
        {
            _candidateInfoWidgets[i].RefreshCostTextColor();
        }
    }
}
