/*
 * Popup that pays out a mission's first reward, either plainly or doubled after a reward ad.
 * OnRefresh reads the MissionConfig from UserData and shows the reward count. Either claim path
 * marks the mission claimed, reports the amount and starts a fly-in toward the currency icon,
 * whose end adds the currency and closes the popup. Tap-to-close closes without claiming.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using Harerush.SDK;
using Harerush.SDK.AdsManager;
using TMPro;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_DoubleDiamondView")]
class DoubleDiamondView : UIView
{
    private Button       _btnTapToClose;
    private TextMeshProUGUI _textTitle;
    private TextMeshProUGUI _textDesc;
    private HorizontalLayoutGroup _hlayRewardInfo;
    private Image        _imgCurrencyIcon;
    private TextMeshProUGUI _textCount;
    private Button       _btnRefuse;
    private Button       _btnAD;

    private MissionConfig _missionConfig; // 任务配置

    public override void BindScriptComponent()
    {
        _btnTapToClose = FindChildComponent<Button>("m_btnTapToClose"); 
        _textTitle = FindChildComponent<TextMeshProUGUI>("m_textTitle"); 
        _textDesc = FindChildComponent<TextMeshProUGUI>("m_textDesc"); 
        _hlayRewardInfo = FindChildComponent<HorizontalLayoutGroup>("m_hlayRewardInfo");
        _imgCurrencyIcon = FindChildComponent<Image>("m_hlayRewardInfo/m_imgCurrencyIcon"); 
        _textCount = FindChildComponent<TextMeshProUGUI>("m_hlayRewardInfo/m_textCount"); 
        _btnRefuse = FindChildComponent<Button>("m_btnRefuse"); 
        _btnAD = FindChildComponent<Button>("m_btnAD"); 
        
        _btnTapToClose.onClick.AddListener(OnClick_btnTapToCloseBtn);
        _btnRefuse.onClick.AddListener(OnClick_btnRefuseBtn);
        _btnAD.onClick.AddListener(OnClick_btnADBtn);
    }

    public override void OnRefresh()
    {
        _missionConfig = (MissionConfig)UserData;
        // Only Rewards[0] is shown and paid, and the text shows the base count even though the ad
        // path pays double.
        _textCount.text = $"+{_missionConfig.Rewards[0].Count}";
    }

    private void OnClick_btnTapToCloseBtn()
    {
        Close();
    }

    private void OnClick_btnRefuseBtn()
    {
        ClaimMissionReward();
        
        // Both buttons are disabled after the claim so it cannot be started again while the fly-in
        // plays.
        _btnRefuse.interactable = false;
        _btnAD.interactable = false;
    }
    
    private void OnClick_btnADBtn()
    {
        SDKProvider.Instance.PlayRewardAd("双倍钻石", PlayADCallBack);
    }

    private void PlayADCallBack(MaxRewardAdsResult result)
    {
        switch (result.State)
        {
            // Only NoFill and Complete are handled; any other ad result leaves the popup open
            // with the buttons still active.
            case MaxRewardAdsReturnState.NoFill:
                string desc = ModuleLocator.Localization.GetString("9400001");
                // A missing ad is reported in a one-button message box whose callback does
                // nothing; both buttons stay enabled.
                ModuleLocator.UI.ShowMessageBox(MsgBoxStyle.OnlyYes, desc, () => {});
                break;
            
            case MaxRewardAdsReturnState.Complete:
                // Buttons are disabled before claiming so neither path can start a second claim.
                _btnAD.interactable    = false;
                _btnRefuse.interactable = false;
                ClaimMissionReward(true);
                break;
        }
    }

    private void ClaimMissionReward(bool watchedAD = false)
    {
        // Only marks the mission claimed: the currency is added once, when the fly-in ends below.
        GameSystemLocator.MissionSystem.ClaimMissionReward(_missionConfig.Id, watchedAD);
        
        ItemRewardInfo rewardInfo = _missionConfig.Rewards[0];
        // With the ad watched, e.g. a reward of 50 shows, animates and adds 100.
        var rewardCount           = watchedAD ? rewardInfo.Count * 2 : rewardInfo.Count;
        // The report receives the doubled count when the ad was watched.
        BIReporter.OnEvent_diamond_clam(watchedAD, rewardCount);
        
        GameSystemLocator.RewardAnimationSystem.AddItem(this, _imgCurrencyIcon.rectTransform, rewardInfo.ItemID, rewardCount,
            () =>
            {
                ProceduralAnimation.AddCurrency(rewardInfo.ItemID, rewardCount, SimulateDirector.CancelToken).Forget();

                // Closing happens inside the fly-in callback after the currency is queued, so the
                // popup stays open while the reward flies in.
                Close();
            });
    }
}
