/*
 * Draws one department level reward row and lets the player claim it. The owning list view calls
 * OnRefreshWidget with a config and its reward ID. That sets the level label, the reward icon and
 * count, the lock, claimed and highlight elements, and the patient line. A claim tap checks
 * CanClaimReward and records the claim in PlayerSystem. It then starts the fly-to-currency
 * animation, redraws the row, and one second later asks the owner view to scroll. The owner also
 * drives the progress track ends and the goto button through the public methods.
 */
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DepartmentLevelWidget : UIWidget
{
    private DepartmentLevelRewardConfig _data;
    /// <summary>
    /// Equals the config's index plus one, as assigned by the owner. It is the key for claimed
    /// checks and for ClaimLevelReward.
    /// </summary>
    private int _rewardID;

    //Level
    private Image _imgUpProgressBg;
    private Image _imgUpProgress;
    private Image _imgDownProgressBg;
    private Image _imgDownProgress;
    private Image _imgLeveBG;
    private TextMeshProUGUI _textLevel;
    private Button _btnGoto;

    //PatientInfo
    private GameObject _goPatientInfo;
    private Image _imgPatientIcon;
    private TextMeshProUGUI _textPatientDesc;

    //Reward
    private Image _imgLight;
    private Image _imgRewardBG;
    private Image _imgRewardIcon;
    private TextMeshProUGUI _textCount;

    //Mask
    private Image _imgEnable;
    private Image _imgWarning;
    private Image _imgClaimed;
    private Button _btnClaim;
    private Image _imgMask;

    public override void BindScriptComponent()
    {
        _imgUpProgressBg = FindChildComponent<Image>($"Level/m_imgUpProgressBg");
        _imgUpProgress = FindChildComponent<Image>($"Level/m_imgUpProgressBg/m_imgUpProgress");
        _imgDownProgressBg = FindChildComponent<Image>($"Level/m_imgDownProgressBg");
        _imgDownProgress = FindChildComponent<Image>($"Level/m_imgDownProgressBg/m_imgDownProgress");
        _imgLeveBG = FindChildComponent<Image>($"Level/m_imgLeveBG");
        _textLevel = FindChildComponent<TextMeshProUGUI>($"Level/m_imgLeveBG/m_textLevel");
        _btnGoto = FindChildComponent<Button>($"Level/m_imgLeveBG/m_btnGoto");

        _goPatientInfo = FindChild($"m_goPatientInfo").gameObject;
        _imgPatientIcon = FindChildComponent<Image>($"m_goPatientInfo/m_imgPatientIcon");
        _textPatientDesc = FindChildComponent<TextMeshProUGUI>($"m_goPatientInfo/m_textPatientDesc");

        _imgLight = FindChildComponent<Image>($"m_imgLight");
        _imgRewardBG = FindChildComponent<Image>($"m_imgRewardBG");
        _imgRewardIcon = FindChildComponent<Image>($"m_imgRewardIcon");
        _textCount = FindChildComponent<TextMeshProUGUI>($"m_imgRewardIcon/m_textCount");

        _imgEnable = FindChildComponent<Image>($"m_imgEnable");
        _imgWarning = FindChildComponent<Image>($"m_imgWarning");
        _imgClaimed = FindChildComponent<Image>($"m_imgClaimed");
        _btnClaim = FindChildComponent<Button>($"m_btnClaim");
        _imgMask = FindChildComponent<Image>($"m_imgMask");

        _btnGoto.onClick.AddListener(OnClick_btnGotoBtn);
        _btnClaim.onClick.AddListener(OnClick_btnClaimBtn);
    }

    private void OnClick_btnClaimBtn()
    {
        if (!CanClaimReward())
            return;
        // The async method runs synchronously up to its first await, so the claim and the redraw
        // finish before the BI event below is reported.
        RefreshRewardAsync(this.gameObject.GetCancellationTokenOnDestroy()).Forget();

        BIReporter.OnEvent_claim_departmentLevel_reward_first();
    }

    private void OnClick_btnGotoBtn()
    {
        (OwnerView as DepartmentLevelRewardView)?.SetUpgradePathActive(true, _btnGoto.transform);
    }

    private async UniTaskVoid RefreshRewardAsync(CancellationToken clt)
    {
        // Recorded first, so RefreshReward below sees the reward as claimed and shows the claimed
        // mark.
        GameSystemLocator.PlayerSystem.ClaimLevelReward(_rewardID);
        GameSystemLocator.RewardAnimationSystem.AddItem(OwnerView, _imgRewardIcon.rectTransform,
            _data.ItemID, _data.Count, () =>
            {
                // Currency is added only when the fly animation calls back, and it runs under the
                // simulation's cancel token rather than this widget's.
                ProceduralAnimation.AddCurrency(_data.ItemID, _data.Count, SimulateDirector.CancelToken).Forget();
            }, 1500);

        RefreshReward();

        // Waits one second in unscaled time. Destroying the widget cancels the wait, and the
        // scroll does not run.
        await UniTask.WaitForSeconds(1f, true, cancellationToken: clt);

        (OwnerView as DepartmentLevelRewardView)?.ScrollToTheLastUnclaimedReward();
    }

    private bool CanClaimReward()
    {
        // A claimed reward blocks the claim, and so does a level above HospitalLevel. For example,
        // level 5 with hospital level 4 returns false.
        if (GameSystemLocator.PlayerSystem.IsLevelRewardClaimed(_rewardID))
            return false;
        if (_data.Level > GameSystemLocator.PlayerSystem.HospitalLevel)
            return false;
        return true;
    }

    public void OnRefreshWidget(DepartmentLevelRewardConfig data, int rewardID)
    {
        // The goto button is hidden on every refresh. Only a later ShowGotoBtn call from the owner
        // can show it, and only on one row.
        _btnGoto.gameObject.SetActive(false);
        _textLevel.text = data.Level.ToString();
        _data = data;
        _rewardID = rewardID;


        RefreshReward();
        RefreshPatient();
    }

    private void RefreshReward()
    {
        var itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(_data.ItemID);
        _imgRewardIcon.SetSprite(itemConfig.Icon);
        _textCount.text = "x" + _data.Count;

        var playerSys = GameSystemLocator.PlayerSystem;
        // Apart from _imgClaimed, this method only switches elements off. Anything hidden by an
        // earlier refresh of the same widget stays hidden.
        if (_data.Level <= playerSys.HospitalLevel)
        {
            _imgMask.enabled = false;
        }
        else
        {
            _imgUpProgress.enabled = false;
            _imgDownProgress.enabled = false;
            _imgWarning.enabled = false;
            _imgEnable.enabled = false;
            _imgLight.gameObject.SetActive(false);
        }

        // The claimed state takes precedence: warning, enable and light are hidden even when the
        // level is reached.
        if (playerSys.IsLevelRewardClaimed(_rewardID))
        {
            _imgClaimed.enabled = true;
            _imgWarning.enabled = false;
            _imgEnable.enabled = false;
            _imgLight.gameObject.SetActive(false);
        }
        else
        {
            _imgClaimed.enabled = false;
        }
    }

    private void RefreshPatient()
    {
        // An IllnessID of 0 means the row has no patient line. The panel is hidden here and no
        // later refresh in this class shows it again.
        if (_data.IllnessID == 0)
        {
            _goPatientInfo.SetActive(false);
            return;
        }

        var illness = GameSystemLocator.IllnessSystem.GetIllness(_data.IllnessID);
        _imgPatientIcon.SetSprite(illness.Icon);
        // A positive IncreaseRate picks one string, and zero or a negative rate picks the other.
        // Both receive the illness name and the rate.
        var stringID = _data.IncreaseRate > 0 ? "9500014" : "9500013";
        _textPatientDesc.text = ModuleLocator.Localization.GetString<string, int>(stringID, illness.Name, _data.IncreaseRate);
    }

    public void RefreshEndPointStateBg(bool showUpProgressBg, bool showDownProgressBg)
    {
        // Toggles whole background objects, unlike RefreshEndPointState, which only toggles the
        // fill images' enabled flags.
        _imgUpProgressBg.gameObject.SetActive(showUpProgressBg);
        _imgDownProgressBg.gameObject.SetActive(showDownProgressBg);
    }

    public void RefreshEndPointState(bool showUpProgress, bool showDownProgress)
    {
        _imgUpProgress.enabled = showUpProgress;
        _imgDownProgress.enabled = showDownProgress;
    }

    public void ShowGotoBtn()
    {
        // The button is shown only when the row's level has been reached; otherwise it is hidden.
        _btnGoto.gameObject.SetActive(GameSystemLocator.PlayerSystem.HospitalLevel >= _data.Level);
    }
}
