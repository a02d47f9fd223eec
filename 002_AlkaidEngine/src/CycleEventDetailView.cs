/*
 * Popup for one cycle event, passed in as UserData, showing its title, description and reward. The
 * player can refuse the event or watch a rewarded ad for it. Refusing confirms the event with
 * adPlayed false and closes at once. A completed ad confirms it with true: immediately for
 * SodaSales, or after a gold fly-in animation for GovernmentSubsidies. The ad placement name is
 * chosen from the event's FunctionType.
 */
using AlkaidEngine;
using GameConfig;
using Harerush.SDK.AdsManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Top, "UP_CycleEventDetailView", false, 10)]
public class CycleEventDetailView : UIView
{
    private CycleEventConfig _cycleEventConfig;
    
    private TextMeshProUGUI _textTitle;
    private TextMeshProUGUI _textDesc;
    private Button _btnAD;
    private Button _btnRefuse;
    private HorizontalLayoutGroup _hlayRewardInfo;
    private Image _imgCurrencyIcon;
    private TextMeshProUGUI _textCount;

    public override void BindScriptComponent()
    {
        _textTitle = FindChildComponent<TextMeshProUGUI>("m_textTitle");
        _textDesc = FindChildComponent<TextMeshProUGUI>("m_textDesc");
        _btnAD = FindChildComponent<Button>("m_btnAD");
        _btnRefuse = FindChildComponent<Button>("m_btnRefuse");
        _hlayRewardInfo = FindChildComponent<HorizontalLayoutGroup>("m_hlayRewardInfo");
        _imgCurrencyIcon = FindChildComponent<Image>("m_hlayRewardInfo/m_imgCurrencyIcon");
        _textCount = FindChildComponent<TextMeshProUGUI>("m_hlayRewardInfo/m_textCount");
        
        _btnAD.onClick.AddListener(OnClick_btnADBtn);
        _btnRefuse.onClick.AddListener(OnClick_btnRefuseBtn);
        
    }

    public override void OnRefresh()
    {
        // UserData must hold a CycleEventConfig, or this cast fails. When no reward item config is
        // found, the count is still shown and the icon keeps its previous sprite.
        _cycleEventConfig = (CycleEventConfig)UserData;
        _textTitle.text = _cycleEventConfig.EventTitle.Localize();
        _textDesc.text = _cycleEventConfig.EventDesc.Localize();
        _textCount.text = $"+{GameSystemLocator.CycleEventSystem.GetRewardCount(_cycleEventConfig)}";
        var itemConfig = GameSystemLocator.CycleEventSystem.GetRewardItemConfig(_cycleEventConfig);
        if (itemConfig == null)
        {
            return;
        }
        _imgCurrencyIcon.SetSprite(itemConfig.Icon);
    }

    private void OnClick_btnADBtn()
    {
        SDKProvider.Instance.PlayRewardAd(GetADPosition(), PlayADCallBack);
    }

    private void OnClick_btnRefuseBtn()
    {
        GameSystemLocator.CycleEventSystem.ConfirmHandleEvent(_cycleEventConfig, false);
        Close();
    }

    /// <summary>
    /// Only a completed ad grants the reward. Cancel and any other state leave the view open with
    /// both buttons usable, so the player can try again or refuse.
    /// </summary>
    private void PlayADCallBack(MaxRewardAdsResult result)
    {
        switch (result.State)
        {
            // 取消播放
            case MaxRewardAdsReturnState.CancelPlay:
                break;
            // 播放完成
            case MaxRewardAdsReturnState.Complete:
            {
                ConfirmHandleEvent(true);
                // Both buttons are disabled after confirming, so while the GovernmentSubsidies
                // animation runs, another tap cannot start a second ad or a refusal.
                _btnAD.interactable = false;
                _btnRefuse.interactable = false;
                break;
            }
        }
    }

    private string GetADPosition()
    {
        //  营业限制事件获得的ad位置 "政府补贴"    这个ad位置列表已经开启发行，不可改动
        // ,苏打事件获得的ad位置 "苏打"   这个ad位置列表已经开启发行，不可改动
        switch (_cycleEventConfig.FunctionType)
        {
            case CycleEventFunction.GovernmentSubsidies:
                return "政府补贴";
            case CycleEventFunction.SodaSales:
                return "苏打";
            default:
                return string.Empty;
        }
    }

    private void ConfirmHandleEvent(bool adPlayed)
    {
        switch (_cycleEventConfig.FunctionType)
        {
            case CycleEventFunction.GovernmentSubsidies:
                // For GovernmentSubsidies the event is confirmed only after the reward animation finishes. The
                // amount 10 is the animation's item count.
                GameSystemLocator.RewardAnimationSystem.AddItem(
                    this,
                    _imgCurrencyIcon.rectTransform,
                    (int)CurrencyType.Gold, 10,
                    () =>
                    {
                        GameSystemLocator.CycleEventSystem.ConfirmHandleEvent(_cycleEventConfig, adPlayed);
                        this.Close();
                    });
                break;
            // SodaSales confirms and closes right after the ad, with no reward animation.
            case CycleEventFunction.SodaSales:
                GameSystemLocator.CycleEventSystem.ConfirmHandleEvent(_cycleEventConfig, adPlayed);
                Close();
                break;
        }
    }
}
