/*
 * Popup that lists cured-patient rewards for the current map and lets the player claim them.
 * BindMemberProperty creates five row widgets from named children and hides them. OnRefresh shows
 * and fills one row for each entry of the map's PatientUnlockList and prints the pending total.
 * Claiming gives the reward icon to the reward animation system, whose callback makes the actual
 * claim, and the view closes at once.
 */
using System.Collections.Generic;
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine.UI;

[AlkaidEngine.View(AlkaidEngine.UILayer.Top, "UP_CuredPatientRewardView", sortingOrder:10)]
public class CuredPatientRewardView : AlkaidEngine.UIView
{
    /// <summary>
    /// Rows in the order of children m_rewardItemWidget0 to m_rewardItemWidget4; row i shows
    /// PatientUnlockList entry i.
    /// </summary>
    private readonly List<CuredPatientItemWidget> _itemWidgets = new List<CuredPatientItemWidget>(5);

    private Button _btnClose;
    private TextMeshProUGUI _textTotal;
    private Image _imgItemIcon;
    private Button _btnClaim;

    public override void BindScriptComponent()
    {
        _btnClose = FindChildComponent<Button>("m_btnClose");
        _textTotal = FindChildComponent<TextMeshProUGUI>("m_textTotal");
        _imgItemIcon = FindChildComponent<Image>("m_imgItemIcon");
        _btnClaim = FindChildComponent<Button>("m_btnClaim");
        _btnClose.onClick.AddListener(OnClick_btnCloseBtn);
        _btnClaim.onClick.AddListener(OnClick_btnClaimBtn);
    }

    public override void BindMemberProperty()
    {
        for (int i = 0; i < 5; ++i)
        {
            var widget = CreateWidget<CuredPatientItemWidget>(rectTransform.Find("m_rewardItemWidget" + i).gameObject);
            widget.gameObject.SetActive(false);
            _itemWidgets.Add(widget);
        }
    }

    private void OnClick_btnCloseBtn()
    {
        Close();
    }

    private void OnClick_btnClaimBtn()
    {
        int pendingClaimReward = GameSystemLocator.PatientSystem.GetPendingClaimReward();
        // With nothing pending, the view stays open and no animation or claim starts.
        if (pendingClaimReward <= 0)
        {
            return;
        }
        
        var mapConfig = GameSystemLocator.PlayerSystem.MapConfig;

        // ClaimCuredReward is not called here but in the callback handed to the reward animation
        // system, and the view closes right after the hand-off.
        GameSystemLocator.RewardAnimationSystem.AddItem(this, _imgItemIcon.rectTransform, mapConfig.CuredReward,
            10, 
            () =>
            {
                GameSystemLocator.PatientSystem.ClaimCuredReward();
            }, 1200);
        Close();
    }

    public override void OnRefresh()
    {
        var mapConfig = GameSystemLocator.PlayerSystem.MapConfig;
        ItemConfig itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(mapConfig.CuredReward);
        _imgItemIcon.SetSprite(itemConfig.Icon);

        int pendingClaimReward = GameSystemLocator.PatientSystem.GetPendingClaimReward();

        for (int i = 0; i < mapConfig.PatientUnlockList.Count; ++i)
        {
            PatientUnlockInfo unlockInfo = mapConfig.PatientUnlockList[i];
            
            _itemWidgets[i].gameObject.SetActive(true);
            IllnessConfig illnessConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessTable.Get(unlockInfo.ID);
            if (illnessConfig != null)
            {
                // A row whose illness ID is missing from IllnessTable is made visible but left
                // unfilled; this call passes a cured count of 1.
                _itemWidgets[i].RefreshWidget(illnessConfig, 1, itemConfig, unlockInfo.ItemCount);
            }
        }

        _textTotal.text = $"Total: <size=46> <color=#FDFF52>{pendingClaimReward}</color></size>";
        
        BIReporter.OnEvent_silver_ui_open_first();
    }
}
