/*
 * Shows a popup for one skill and lets the player research it, upgrade it, or train it onto a
 * staff member. OnRefresh reads the skill and an optional staff from userDatas and picks the cost
 * currency. It fills the shared text and icons through SetSkillBaseInfo, then hands off to one
 * RefreshUIWhen* method. That method sets _uiOperateType and chooses which of the progress bar, go
 * button and research/cost block are visible. The button handlers and OnUpdate branch on
 * _uiOperateType, and the subscribed research, learning and gold events re-run the matching
 * refresh.
 */
using System;
using AlkaidEngine;
using Coffee.UIEffects;
using DG.Tweening;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_StaffSkillInfoView", false, 10)]
public class StaffSkillInfoView : UIView
{
    /// <summary>
    /// Action states of the popup. Research, Upgrade and Training each have a SpeedUp partner that
    /// the popup enters once the task is running: the progress bar counts down and the go button
    /// opens the matching queue view.
    /// </summary>
    private enum SkillUIOperateType
    {
        Locked,
        Research,
        ResearchSpeedUp,
        Upgrade,
        UpgradeSpeedUp,
        Training,
        TrainingSpeedUp
    }


    private Skill _skill;
    /// <summary>
    /// Null when the popup shows the skill itself. When set, the popup runs the training flow for
    /// this staff member and charges item 1 instead of item 4.
    /// </summary>
    private Staff _trainingStaff = null;
    private SkillUIOperateType _uiOperateType;
    /// <summary>
    /// Seconds left on the running task. It is set from config when a task starts here, or from the
    /// system's task state when the popup reopens. OnUpdate lowers it and clamps it at zero.
    /// </summary>
    private float _remainTime = 0;


    #region ScriptGenerator

    private CurrencyWidget _currencyWidget;
    private Button _btnCloseToTap;
    private Image _imgIcon;
    private Image _imgLevelFlag;
    private TextMeshProUGUI _textLevel;
    private TextMeshProUGUI _textTitle;
    private TextMeshProUGUI _textSkillName;
    private TextMeshProUGUI _textDesc;
    private TextMeshProUGUI _textAttributeTitle;
    private TextMeshProUGUI _textAttributeValue;
    private Image _imgAttribute;
    private TextMeshProUGUI _textWarning;
    private GameObject _goProgressBg;
    private Image _imgProgressTop;
    private TextMeshProUGUI _textTime;
    private Button _btnGo;
    private TextMeshProUGUI _textGo;
    private GameObject _goResearch;
    private Button _btnResearch;
    private TextMeshProUGUI _textOpTitle;
    private HorizontalLayoutGroup _hlayCost;
    private Image _imgCurrency;
    private TextMeshProUGUI _textCostValue;

    /// <summary>
    /// Components are found by hierarchy path, so these strings must match the prefab. The handlers
    /// read _uiOperateType when clicked, not when bound, so one set of listeners serves every
    /// state.
    /// </summary>
    public override void BindScriptComponent()
    {
        _btnCloseToTap = FindChildComponent<Button>("m_btnCloseToTap");
        _imgIcon = FindChildComponent<Image>("Content/FunctionInfo/m_imgIcon");
        _imgLevelFlag = FindChildComponent<Image>("Content/FunctionInfo/m_imgIcon/m_imgLevelFlag");
        _textLevel = FindChildComponent<TextMeshProUGUI>("Content/FunctionInfo/m_imgIcon/m_imgLevelFlag/m_textLevel");
        _textTitle = FindChildComponent<TextMeshProUGUI>("Content/FunctionInfo/m_textTitle");
        _textSkillName = FindChildComponent<TextMeshProUGUI>("Content/FunctionInfo/m_textSkillName");
        _textDesc = FindChildComponent<TextMeshProUGUI>("Content/FunctionInfo/m_textDesc");
        _textAttributeTitle = FindChildComponent<TextMeshProUGUI>("Content/FunctionInfo/SkillAttribute/attribute/m_textAttributeTitle");
        _textAttributeValue = FindChildComponent<TextMeshProUGUI>("Content/FunctionInfo/SkillAttribute/attribute/Image/m_textAttributeValue");
        _imgAttribute = FindChildComponent<Image>("Content/FunctionInfo/SkillAttribute/attribute/m_imgAttribute");
        _textWarning = FindChildComponent<TextMeshProUGUI>("Content/m_textWarning");
        _goProgressBg = FindChild("Content/m_goProgressBg").gameObject;
        _imgProgressTop = FindChildComponent<Image>("Content/m_goProgressBg/m_imgProgressTop");
        _textTime = FindChildComponent<TextMeshProUGUI>("Content/m_goProgressBg/m_textTime");
        _btnGo = FindChildComponent<Button>("Content/m_btnGo");
        _textGo = FindChildComponent<TextMeshProUGUI>("Content/m_btnGo/m_textGo");
        _goResearch = FindChild("Content/m_goResearch").gameObject;
        _btnResearch = FindChildComponent<Button>("Content/m_goResearch/m_btnResearch");
        _textOpTitle = FindChildComponent<TextMeshProUGUI>("Content/m_goResearch/m_btnResearch/m_textOpTitle");
        _hlayCost = FindChildComponent<HorizontalLayoutGroup>("Content/m_goResearch/m_hlayCost");
        _imgCurrency = FindChildComponent<Image>("Content/m_goResearch/m_hlayCost/m_imgCurrency");
        _textCostValue = FindChildComponent<TextMeshProUGUI>("Content/m_goResearch/m_hlayCost/m_textCostValue");
        _btnCloseToTap.onClick.AddListener(OnClick_btnCloseToTapBtn);
        _btnGo.onClick.AddListener(OnClick_btnGoBtn);
        _btnResearch.onClick.AddListener(OnClick_btnResearchBtn);
    }

    #endregion


    private void OnClick_btnCloseToTapBtn()
    {
        Close();

        // Closing while a training task runs also closes SkillTrainingListView.
        if (_uiOperateType == SkillUIOperateType.TrainingSpeedUp)
        {
            ModuleLocator.UI.CloseView<SkillTrainingListView>();
        }
    }

    private void OnClick_btnGoBtn()
    {
        // Only the Locked and SpeedUp states react here. In Research, Upgrade and Training the go
        // button is hidden and no case matches.
        switch (_uiOperateType)
        {
            case SkillUIOperateType.Locked:
                Close();
                break;
            case SkillUIOperateType.ResearchSpeedUp:
            case SkillUIOperateType.UpgradeSpeedUp:
                ModuleLocator.UI.ShowUI<SkillResearchQueueView>();
                Close();
                break;
            case SkillUIOperateType.TrainingSpeedUp:
                ModuleLocator.UI.ShowUI<StaffTrainingQueueView>();
                Close();
                break;
        }
    }

    private void OnClick_btnResearchBtn()
    {
        // Each branch changes the UI only when the system call returns true; on false the state
        // stays the same, so the button can be pressed again. On success the countdown starts from
        // the full configured duration, because the task has just begun.
        switch (_uiOperateType)
        {
            case SkillUIOperateType.Research:
                if (GameSystemLocator.SkillResearchSystem.ResearchSkill(_skill))
                {
                    _remainTime = _skill.Config.UnlockTime;
                    _uiOperateType = SkillUIOperateType.ResearchSpeedUp;
                    _goProgressBg.SetActive(true);
                    _goResearch.SetActive(false);
                    _btnGo.gameObject.SetActive(true);
                }

                break;
            case SkillUIOperateType.Upgrade:
                if (GameSystemLocator.SkillResearchSystem.UpgradeSkill(_skill))
                {
                    _remainTime = _skill.LevelConfig.UpgradeTimeCost;
                    _uiOperateType = SkillUIOperateType.UpgradeSpeedUp;
                    _goProgressBg.SetActive(true);
                    _goResearch.SetActive(false);
                    _btnGo.gameObject.SetActive(true);
                }

                break;
            case SkillUIOperateType.Training:
                if (GameSystemLocator.StaffTrainingSystem.TryToTrainingSkill(_trainingStaff, _skill))
                {
                    _remainTime = _skill.Config.TrainingTimeCost;
                    _uiOperateType = SkillUIOperateType.TrainingSpeedUp;
                    _goProgressBg.SetActive(true);
                    _goResearch.SetActive(false);
                    _btnGo.gameObject.SetActive(true);
                    // A successful training start also closes the training list view behind this
                    // popup.
                    ModuleLocator.UI.CloseView<SkillTrainingListView>();
                }

                break;
        }
    }

    public override void BindMemberProperty()
    {
        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget");
    }

    /// <summary>
    /// The handlers below filter by skill ID, and by staff where relevant, because these events
    /// fire for every skill and staff member.
    /// </summary>
    public override void RegisterEvent()
    {
        AddUIEvent<Skill>(SkillEvent.OnSkillResearchComplete, OnSkillResearchComplete);
        AddUIEvent<Staff, Skill>(StaffEvent.OnStaffLearnedSkill, OnStaffLearnSkill);
        AddUIEvent(ItemEvent.OnGoldChanged, OnGoldChanged);
    }

    private void OnSkillResearchComplete(Skill skill)
    {
        if (skill.ID != _skill.ID)
        {
            return;
        }

        // A finished research or upgrade either leaves the skill at max level or lets it upgrade
        // again. RefreshUIWhenSkillCanUpgrade queries the task state again, so it shows the
        // Upgrade button rather than a stale countdown.
        if (skill.State == SkillState.MaxLevel)
        {
            RefreshUIWhenSkillMaxLevel();
        }
        else
        {
            RefreshUIWhenSkillCanUpgrade();
        }
    }

    private void OnStaffLearnSkill(Staff staff, Skill skill)
    {
        if (_skill.ID != skill.ID)
        {
            return;
        }

        // The staff is matched by reference equality, so only the exact Staff instance passed in
        // userDatas triggers a refresh.
        if (_trainingStaff != null && ReferenceEquals(staff, _trainingStaff))
        {
            RefreshUIWhenTrainingStaff();
        }
    }

    public override void OnUpdate()
    {
        // Each SpeedUp state divides by its own total: UnlockTime, UpgradeTimeCost or
        // TrainingTimeCost. For example, 30 of 120 seconds left gives a fillAmount of 0.25. The
        // text truncates, so 59.7 is shown as 59 seconds. In the other states the timer is left
        // alone.
        switch (_uiOperateType)
        {
            case SkillUIOperateType.ResearchSpeedUp:
                _remainTime -= GameTime.UnscaledDeltaTime;
                _remainTime = Mathf.Max(0, _remainTime);
                _textTime.text = NumberExtension.FormatSecondsToHHMMSS((int)_remainTime);
                _imgProgressTop.fillAmount = _remainTime / _skill.Config.UnlockTime;
                break;
            case SkillUIOperateType.UpgradeSpeedUp:
                _remainTime -= GameTime.UnscaledDeltaTime;
                _remainTime = Mathf.Max(0, _remainTime);
                _textTime.text = NumberExtension.FormatSecondsToHHMMSS((int)_remainTime);
                _imgProgressTop.fillAmount = _remainTime / _skill.LevelConfig.UpgradeTimeCost;
                break;
            case SkillUIOperateType.TrainingSpeedUp:
                _remainTime -= GameTime.UnscaledDeltaTime;
                _remainTime = Mathf.Max(0, _remainTime);
                _textTime.text = NumberExtension.FormatSecondsToHHMMSS((int)_remainTime);
                _imgProgressTop.fillAmount = _remainTime / _skill.Config.TrainingTimeCost;
                break;
        }
    }

    //userdatas: Skill skill, Staff staff
    public override void OnRefresh()
    {
        // userDatas[0] must be a Skill. A second entry, if present, must be a Staff and switches
        // the popup into training mode.
        _skill = (Skill)userDatas[0];

        if (userDatas.Length > 1)
        {
            _trainingStaff = (Staff)userDatas[1]; //staff upgrade
        }
        else
        {
            _trainingStaff = null;
        }

        //STAR跟研究点是同一个资源
        int consumeItemID = 4;
        // Item 4 is the default cost currency. In training mode the popup charges item 1, and the
        // top currency widget swaps which balance it shows to match.
        if (_trainingStaff != null)
        {
            consumeItemID = 1; //金币
            _currencyWidget.OpenDollar();
            _currencyWidget.CloseResearchPoint();
        }
        else
        {
            _currencyWidget.OpenResearchPoint();
            _currencyWidget.CloseDollar();
        }

        ItemConfig consumeConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(consumeItemID);
        _imgCurrency.SetSprite(consumeConfig.Icon);

        _currencyWidget.OnRefresh();
        // The research button is switched on again on every refresh because
        // RefreshUIWhenSkillMaxLevel hides it. Without this, a popup reopened for another skill
        // would lack the button.
        _btnResearch.gameObject.SetActive(true);
        // The base info is filled first; the state-specific refresh that follows only toggles
        // visibility and the action texts on top of it.
        SetSkillBaseInfo();

        // In training mode skill.State is not consulted at all. Only the staff's learned and
        // learning status decides the layout.
        if (_trainingStaff != null)
        {
            RefreshUIWhenTrainingStaff();
        }
        else
        {
            switch (_skill.State)
            {
                case SkillState.Locked:
                    RefreshUIWhenSkillLocked();
                    break;
                case SkillState.CanUnlock:
                    RefreshUIWhenSkillCanUnlock();
                    break;
                case SkillState.CanUpgrade:
                    RefreshUIWhenSkillCanUpgrade();
                    break;
                case SkillState.MaxLevel:
                    RefreshUIWhenSkillMaxLevel();
                    break;
            }
        }
    }

    /// <summary>
    /// Fills the icon, the name and the description, passing the attribute value as the
    /// description's format argument. That value is divided by 100 when the attribute is a
    /// percentage.
    /// </summary>
    private void SetSkillBaseInfo()
    {
        _imgIcon.SetSprite(_skill.Config.Icon);
        _textTitle.text = _skill.Config.Name.Localize();
        _textSkillName.text = _skill.Config.Name.Localize();
        AttributeConfig attributeConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.AttributeInfoTable.Get(_skill.Config.AttrType);
        _textDesc.text = ModuleLocator.Localization.GetString(_skill.Config.Desc,
            attributeConfig.Percentage ? _skill.LevelConfig.SkillAttrValue / 100 : _skill.LevelConfig.SkillAttrValue);

        _imgAttribute.SetSprite(attributeConfig.Icon);
        _textAttributeTitle.text = attributeConfig.Name.Localize();
        // The upgrade preview shows the current value and a green delta to the next level's value,
        // read from SkillLevelTable by (ID, Level + 1). For example, current 500 and next 800 on a
        // percentage attribute give "+5% +3%". Integer division truncates, so 1250 would show as
        // 12%.
        if (_skill.State == SkillState.CanUpgrade && _trainingStaff == null)
        {
            int preValue = _skill.LevelConfig.SkillAttrValue;
            int value = GameBase.Singleton<ConfigProvider>.Instance.Tables.SkillLevelTable.Get(_skill.ID,
                _skill.Level + 1).SkillAttrValue - _skill.LevelConfig.SkillAttrValue;
            if (attributeConfig.Percentage)
            {
                _textAttributeValue.text = $"+{preValue / 100}% <color=green>+{value / 100}%</color>";
            }
            else
            {
                _textAttributeValue.text = $"+{preValue } <color=green>+{value}</color>";
            }
        }
        else
        {
            if (attributeConfig.Percentage)
            {
                _textAttributeValue.text = $"+{_skill.LevelConfig.SkillAttrValue / 100}%";
            }
            else
            {
                _textAttributeValue.text = $"+{_skill.LevelConfig.SkillAttrValue }";
            }
        }
    }

    /// <summary>
    /// A locked skill gets a grey icon, no level flag and no research or progress block. A warning
    /// names the prerequisite skill returned by GetPreSkillConfig.
    /// </summary>
    private void RefreshUIWhenSkillLocked()
    {
        _imgIcon.ToggleGrayscale(true);
        _imgLevelFlag.enabled = false;
        _textLevel.enabled = false;
        _goResearch.gameObject.SetActive(false);
        _goProgressBg.SetActive(false);
        _textGo.text = ModuleLocator.Localization.GetString("9000102"); // "完成研究及前置条件后解锁"
        SkillConfig preSkillConfig = _skill.GetPreSkillConfig();
        _textWarning.text = ModuleLocator.Localization.GetString("9000106", preSkillConfig.Name.Localize()); //需要完成 “{0}”
        _textWarning.gameObject.SetActive(true);
    }

    private void RefreshUIWhenSkillCanUnlock()
    {
        _imgIcon.ToggleGrayscale(true);
        _imgLevelFlag.enabled = false;
        _textLevel.enabled = false;
        _textWarning.gameObject.SetActive(false);

        (bool isResearching, float time) = GameSystemLocator.SkillResearchSystem.GetResearchTaskState(_skill.ID);
        if (isResearching)
        {
            _remainTime = time;
            _goProgressBg.SetActive(true);
            _uiOperateType = SkillUIOperateType.ResearchSpeedUp;
            _goResearch.SetActive(false);
            _btnGo.gameObject.SetActive(true);
        }
        else
        {
            _textOpTitle.text = ModuleLocator.Localization.GetString("9000103"); //研究
            _goProgressBg.SetActive(false);

            _uiOperateType = SkillUIOperateType.Research;

            _btnGo.gameObject.SetActive(false);
            _goResearch.SetActive(true);
            // The unlock cost is paid in item 4, and SetCurrencyColor marks it as affordable or
            // not.
            _textCostValue.text = _skill.Config.UnlockCost.ToString();
            SetCurrencyColor(4, _skill.Config.UnlockCost); //STAR跟研究点是同一个资源
        }
    }

    private void RefreshUIWhenSkillCanUpgrade()
    {
        _imgIcon.ToggleGrayscale(false);
        _textWarning.gameObject.SetActive(false);
        _imgLevelFlag.enabled = true;
        _textLevel.enabled = true;
        // The level flag shows the current level plus a green "+1", previewing the upgrade.
        _textLevel.text = $"Lv{_skill.Level} <color=green>+1</color>";
        (bool isResearching, float time) = GameSystemLocator.SkillResearchSystem.GetResearchTaskState(_skill.ID);
        if (isResearching)
        {
            _remainTime = time;
            _goResearch.SetActive(true);
            _uiOperateType = SkillUIOperateType.UpgradeSpeedUp;
            _goProgressBg.SetActive(true);
            _goResearch.SetActive(false);
            _btnGo.gameObject.SetActive(true);
        }
        else
        {
            _textOpTitle.text = ModuleLocator.Localization.GetString("9000101"); //升级
            _goProgressBg.SetActive(false);
            _uiOperateType = SkillUIOperateType.Upgrade;

            _btnGo.gameObject.SetActive(false);

            _goResearch.SetActive(true);
            // The upgrade cost comes from the current level's config, not the next level's.
            _textCostValue.text = _skill.LevelConfig.UpgradeItemCost.ToString();
            SetCurrencyColor(4, _skill.LevelConfig.UpgradeItemCost); //STAR跟研究点是同一个资源
        }
    }

    /// <summary>
    /// When the player has enough of the item, the cost shows white and the button is in colour.
    /// Otherwise the cost turns red, and the button is greyed only for currencies other than item
    /// 1. The grey is visual only: clicking still calls the system, which decides whether the
    /// action succeeds.
    /// </summary>
    private void SetCurrencyColor(int currencyID, int cost)
    {
        if (GameSystemLocator.PlayerSystem.HasEnoughItem(currencyID, cost))
        {
            _textCostValue.color = Color.white;

            _btnResearch.image.ToggleGrayscale(false);
        }
        else
        {
            _textCostValue.color = Color.red;
            if (currencyID != 1)
            {
                _btnResearch.image.ToggleGrayscale(true);
            }
        }
    }

    /// <summary>
    /// At max level every action element is hidden and the level flag reads "Max". _uiOperateType
    /// is not changed here.
    /// </summary>
    private void RefreshUIWhenSkillMaxLevel()
    {
        _textLevel.text = "Max";
        _imgLevelFlag.enabled = true;
        _textLevel.enabled = true;
        _btnGo.gameObject.SetActive(false);
        _btnResearch.gameObject.SetActive(false);
        _goResearch.gameObject.SetActive(false);
        _goProgressBg.SetActive(false);
        _textWarning.gameObject.SetActive(false);
    }

    private void OnGoldChanged()
    {
        // Only training mode charges item 1, so gold changes recolour just the training cost.
        if (_trainingStaff != null)
        {
            SetCurrencyColor(1, _skill.Config.TrainingCost);
        }
    }

    private void RefreshUIWhenTrainingStaff()
    {
        _textLevel.text = $"Lv{_skill.Level}";
        _textWarning.gameObject.SetActive(false);
        // Already learned is checked first, so a skill the staff knows never shows a countdown or
        // cost. Next comes learning in progress, which resumes from the third item of
        // GetLearningTaskState. Otherwise the Training action is offered.
        if (_trainingStaff.Skills.Contains(_skill))
        {
            _btnGo.gameObject.SetActive(false);
            _goResearch.gameObject.SetActive(false);
            _goProgressBg.SetActive(false);
        }
        else if (GameSystemLocator.StaffTrainingSystem.IsSkillInLearning(_trainingStaff, _skill))
        {
            _uiOperateType = SkillUIOperateType.TrainingSpeedUp;
            _goResearch.gameObject.SetActive(false);
            _goProgressBg.SetActive(true);
            _btnGo.gameObject.SetActive(true);
            _textGo.text = ModuleLocator.Localization.GetString("9000105"); //加速
            _remainTime = GameSystemLocator.StaffTrainingSystem.GetLearningTaskState(_trainingStaff, _skill).Item3;
        }
        else
        {
            _goProgressBg.SetActive(false);
            _btnGo.gameObject.SetActive(false);
            _uiOperateType = SkillUIOperateType.Training;
            _goResearch.SetActive(true);
            _textOpTitle.text = ModuleLocator.Localization.GetString("9000104"); //训练
            _textCostValue.text = _skill.Config.TrainingCost.ToString();
            SetCurrencyColor(1, _skill.Config.TrainingCost); //训练消耗金币
        }
    }
}
