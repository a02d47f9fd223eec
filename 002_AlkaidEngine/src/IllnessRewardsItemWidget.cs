/*
 * Draws one reward marker on a disease's cure-count progress bar and lets the player claim it. The
 * owner sets MaxCount, XStart and ProgressLength, then Illness, then RewardIndex; each setter
 * reruns RefreshWidget, which places the marker along the bar, fills item and threshold texts from
 * the config, and colors it: white while unreached, yellow with a badge and an active button while
 * claimable, gray once claimed. Claiming records the tier in the disease, adds the items to the
 * player and grays the marker.
 */
using GameBase;
using GameConfig;
using GameProto;
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IllnessRewardsItemWidget : UIWidget
{
    private Illness _illness;
    private ItemConfig _itemConfig;
    /// <summary>
    /// Cure count at the bar's right end; with XStart and ProgressLength it turns a threshold into
    /// an x position.
    /// </summary>
    public int MaxCount;
    public float XStart;
    public float ProgressLength;
    
    private Image _imgRewardIcon;
    private TextMeshProUGUI _txtItemCount;
    private Image _rewardInfo;
    private Image _imgArrow;
    private Image _imgWarning;
    private Button _btnInteract;
    private Image _imgTxtBg;
    private TextMeshProUGUI _txtCuredCount;
    private Image _imgArrowDown;
    private int _rewardIndex;
    
    /// <summary>
    /// Refreshes with the current index, which is 0 until RewardIndex is set, so the disease needs
    /// at least one reward tier.
    /// </summary>
    public Illness Illness
    {
        set
        {
            _illness = value;
            RefreshWidget(_rewardIndex);
        }
    }

    public int RewardIndex
    {
        get
        {
            return _rewardIndex;
        }
        // Needs Illness to be set first, since the refresh reads the disease's reward list.
        set
        {
            _rewardIndex = value;
            RefreshWidget(_rewardIndex);
        }
    }
    
    public override void BindScriptComponent()
    {
        _imgRewardIcon = FindChildComponent<Image>("m_rewardInfo/m_imgRewardIcon");
        _txtItemCount = FindChildComponent<TextMeshProUGUI>("m_rewardInfo/m_txtcount");
        _rewardInfo = FindChildComponent<Image>("m_rewardInfo");
        _imgArrow = FindChildComponent<Image>("m_imgArrow");
        _imgWarning = FindChildComponent<Image>("m_imgWarning");
        _btnInteract = FindChildComponent<Button>("m_btnInteract");
        _btnInteract.onClick.AddListener(OnClickToGetReward);
        _imgTxtBg = FindChildComponent<Image>("m_imgArrowDown/m_imgTxtBg");
        _txtCuredCount = FindChildComponent<TextMeshProUGUI>("m_imgArrowDown/m_txtCount");
        _imgArrowDown = FindChildComponent<Image>("m_imgArrowDown");
    }

    private void RefreshWidget(int rewardIndex)
    {
        RefreshRewardTransform(rewardIndex);
        // Starts from the unreached look; RefreshRewardsStatus below overrides it only when
        // something is cured.
        _rewardInfo.color = Color.white;
        _imgArrow.color = Color.white;
        _btnInteract.interactable = false;
        _imgWarning.gameObject.SetActive(false);
        
        var curedReward = _illness.Config.CuredRewards[rewardIndex];
        _txtItemCount.text = "x" + curedReward.ItemCount.ToString();
        _txtCuredCount.text = curedReward.CuredCount.ToString();
        _itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(curedReward.ItemID);
        _imgRewardIcon.SetSprite(_itemConfig.Icon);
        RefreshRewardsStatus(_illness);
    }

    private void RefreshRewardTransform(int rewardIndex)//调整物体在进度条上的坐标
    {
        // x = CuredCount / MaxCount * ProgressLength + XStart; e.g. threshold 50, MaxCount 100,
        // length 400 and start -200 give x 0, the bar's middle.
        var transformPosition = ((float)_illness.Config.CuredRewards[rewardIndex].CuredCount / MaxCount) * ProgressLength + XStart;
        rectTransform.localPosition =
            new Vector3(transformPosition, rectTransform.localPosition.y, rectTransform.localPosition.z);
    }

    public void SetColorWarning(int curedCount,int rewardIndex)
    {
        // A tier that is neither reached nor claimed matches no branch and keeps the white look.
        if (_illness.GetCuredPatientCount() >= curedCount && !_illness.CheckClaimRecord(rewardIndex)) 
        {
            ReceiveRewards(true);
        }
        else if(_illness.CheckClaimRecord(rewardIndex))
        {
            ReceiveRewards(false);
        }
    }

    private void ReceiveRewards(bool canBeClaim)
    {
        _rewardInfo.color = canBeClaim ? Color.yellow : Color.gray;
        _imgArrow.color = canBeClaim ? Color.yellow : Color.gray;
        _imgWarning.gameObject.SetActive(canBeClaim);
        _btnInteract.interactable = canBeClaim;
    }

    private void OnClickToGetReward()
    {
        // Passes a mask holding only this tier's bit, so tier 3 passes 8.
        _illness.SetClaimRecord(1 << _rewardIndex);
        var reward = _illness.Config.CuredRewards[_rewardIndex];
        GameSystemLocator.PlayerSystem.AddItem(reward.ItemID, reward.ItemCount);
        ReceiveRewards(false);
        _btnInteract.interactable = false;
    }

    public void RefreshRewardsStatus(Illness illness)
    {
        // With zero cures the white, non-interactable defaults stand.
        if (illness.GetCuredPatientCount() > 0)
        {
            SetColorWarning(illness.Config.CuredRewards[_rewardIndex].CuredCount, _rewardIndex);
        }
    }
}
