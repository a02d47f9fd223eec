/*
 * Renders one row of the staff training queue. RefreshItemWidget looks up a task by index,
 * resolves its staff through the zone and its skill through the research system, and caches the
 * task GUID, total and remaining time, and speed-up pricing. OnUpdate counts the remaining time
 * down each frame, updating the progress bar, time text and diamond finish cost, and hides the row
 * when time runs out. The diamond and ad buttons act on the task by GUID. When a task ends through
 * either button, the row hides, and StaffTrainingQueueView closes once no tasks remain.
 */
using AlkaidEngine;
using DG.Tweening;
using GameConfig;
using Harerush.SDK.AdsManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StaffTrainingQueueItemWidget : UIWidget
{
    #region ScriptGenerator

    private Image _imgHeadBg;
    private Image _imgHeadIcon;
    private Image _imgTypeIcon;
    private TextMeshProUGUI _textDocName;
    private TextMeshProUGUI _textSkillName;
    private Image _imgSkillIcon;
    private Image _imgProgress;
    private TextMeshProUGUI _textTime;
    private Button _btnDiamond;
    private TextMeshProUGUI _textDiamondCostValue;
    private Button _btnAD;
    private Image _imgVideoIcon;
    private TextMeshProUGUI _textTimeReduce;
    public override void BindScriptComponent()
    {
        _imgHeadBg = FindChildComponent<Image>("m_imgHeadBg");
        _imgHeadIcon = FindChildComponent<Image>("m_imgHeadBg/m_imgHeadIcon");
        _imgTypeIcon = FindChildComponent<Image>("m_imgHeadBg/m_nameInfo/m_imgTypeIcon");
        _textDocName = FindChildComponent<TextMeshProUGUI>("m_imgHeadBg/m_nameInfo/m_textDocName");
        _textSkillName = FindChildComponent<TextMeshProUGUI>("SkillInfo/m_textSkillName");
        _imgSkillIcon = FindChildComponent<Image>("SkillInfo/m_imgSkillIcon");
        _imgProgress = FindChildComponent<Image>("imgProgressBg/m_imgProgress");
        _textTime = FindChildComponent<TextMeshProUGUI>("imgProgressBg/m_textTime");
        _btnDiamond = FindChildComponent<Button>("FinishBg/m_btnDiamond");
        _textDiamondCostValue = FindChildComponent<TextMeshProUGUI>("FinishBg/hlayCost/m_textDiamondCostValue");
        _btnAD = FindChildComponent<Button>("SpeedUpBg/m_btnAD");
        _imgVideoIcon = FindChildComponent<Image>("SpeedUpBg/m_btnAD/m_imgVideoIcon");
        _textTimeReduce = FindChildComponent<TextMeshProUGUI>("SpeedUpBg/hlayCost/m_textTimeReduce");
        _btnDiamond.onClick.AddListener(OnClick_btnDiamondBtn);
        _btnAD.onClick.AddListener(OnClick_btnADBtn);
    }
    #endregion
    /// <summary>
    /// The index is used only for the lookup in RefreshItemWidget. All later system calls identify
    /// the task by this GUID.
    /// </summary>
    private int _taskGUID;

    private float _totalTime;
    private float _remainTime;

    /// <summary>
    /// This is a per-second diamond rate from config. _diamondCost is recomputed every frame, and
    /// the diamond button passes that value on, so the charge requested matches the number shown.
    /// </summary>
    private float _diamondPrice;
    private int _diamondCost;
    private int _adTimeReduce;

    private void OnClick_btnADBtn()
    {
        SDKProvider.Instance.PlayRewardAd("完成技能训练",
            maxResult =>
            {
                // The speed-up is applied only when the ad reports Complete. The system returns
                // the task's new remaining time, which either ends the row or resyncs the local
                // countdown.
                if (maxResult.State == MaxRewardAdsReturnState.Complete)
                {
                    (bool success, float remainTime) =
                        GameSystemLocator.StaffTrainingSystem.SpeedupTrainingTask(_taskGUID);

                    if (!success)
                    {
                        return;
                    }

                    if (remainTime <= 0)
                    {
                        gameObject.SetActive(false);
                        if (GameSystemLocator.StaffTrainingSystem.GetTrainingTaskCount() == 0)
                        {
                            ModuleLocator.UI.CloseView<StaffTrainingQueueView>();
                        }
                    }
                    else
                    {
                        _remainTime = remainTime;
                    }
                }
            });
    }

    private void OnClick_btnDiamondBtn()
    {
        // The row hides only if the system accepts the finish at the cost last computed in
        // OnUpdate.
        if (GameSystemLocator.StaffTrainingSystem.TryToFinishTrainingTaskImmediately(_taskGUID, _diamondCost))
        {
            gameObject.SetActive(false);
            if (GameSystemLocator.StaffTrainingSystem.GetTrainingTaskCount() == 0)
            {
                ModuleLocator.UI.CloseView<StaffTrainingQueueView>();
            }
        }
    }

    public override void OnUpdate()
    {
        // Hidden rows skip all per-frame work, including the time-out check.
        if (!gameObject.activeSelf)
        {
            return;
        }
        
        // TimeOut only hides the row; it does not call the training system.
        if (_remainTime <= 0)
        {
            TimeOut();
        }
        else
        {
            _remainTime -= GameTime.UnscaledDeltaTime;
            _imgProgress.fillAmount = _remainTime / _totalTime;
            // The seconds are rounded up before pricing. For example, 90.2 seconds left becomes
            // 91; at a price of 0.5 that is 45.5, truncated to 45 diamonds.
            int intRemaiTime=Mathf.CeilToInt(_remainTime);
            _textTime.text = NumberExtension.FormatSecondsToHHMMSS(intRemaiTime);
            _diamondCost = (int)(intRemaiTime * _diamondPrice);
            _textDiamondCostValue.text = _diamondCost.ToString();
            if (!GameSystemLocator.PlayerSystem.HasEnoughItem((int)ItemID.Diamond, _diamondCost))
            {
                _textDiamondCostValue.color = Color.red;
            }
            else
            {
                _textDiamondCostValue.color = Color.white;
            }
        }
    }

    public void RefreshItemWidget(int taskIndex)
    {
        SkillLearningTask? learningTask =
            GameSystemLocator.StaffTrainingSystem.GetTrainingTaskByIndex(taskIndex);
        // A missing task or skill hides the row. A missing zone or staff returns without hiding
        // it, so whatever the row last showed stays visible.
        if (!learningTask.HasValue)
        {
            gameObject.SetActive(false);
            return;
        }

        _taskGUID = learningTask.Value.TaskGUID;

        Zone zone =
            GameBase.Singleton<SimulateDirector>.Instance
                .GetZoneById(learningTask.Value.ZoneID);
        if (zone == null)
        {
            return;
        }

        Staff staff = zone.GetStaffByIndex(learningTask.Value.StaffIndex);
        if (staff == null)
        {
            return;
        }

        _textDocName.text = staff.FirstName;
        _imgHeadIcon.SetSprite(staff.PortraitIcon);
        StaffTypeInfoConfig staffTypeConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(staff.StaffType);
        _imgTypeIcon.SetSprite(staffTypeConfig.Icon);

        Skill skill = GameSystemLocator.SkillResearchSystem.GetSkill(learningTask.Value.SkillID);
        if (skill == null)
        {
            gameObject.SetActive(false);
            return;
        }

        _textSkillName.text = skill.Config.Name.Localize();
        _imgSkillIcon.SetSprite(skill.Config.Icon);

        _diamondPrice = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.DiamondSpeedupPrice;
        _adTimeReduce = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.AdReduceTime;

        _textSkillName.text = skill.Config.Name.Localize();
        // The ad reduction is stored in seconds and shown in minutes, so 300 displays as "5m".
        _textTimeReduce.text = $"{_adTimeReduce / 60f}m";

        // The total comes from the skill config, while the remaining time comes from the task. The
        // bar therefore starts partly drained for a task that has already run for a while.
        _totalTime = skill.Config.TrainingTimeCost;
        _remainTime = learningTask.Value.RemainTime;
    }

    private void TimeOut()
    {
        gameObject.SetActive(false);
    }
}
