/*
 * Draws one skill in the research tree and keeps it in step with research events. RefreshSkillItem
 * stores the skill and picks one of four layouts by its state: locked, can-unlock, can-upgrade or
 * max level. The two middle layouts ask the research system whether the skill is queued, and if it
 * is, OnUpdate polls its remaining time each frame for the progress bar and clock. Research start
 * and completion events redraw the matching tile, and a click opens the skill info view.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkillResearchItemWidget : UIWidget
{
    // 对应的技能
    private Skill _skill;
    /// <summary>
    /// Set by the can-unlock and can-upgrade layouts from the research system; while true, OnUpdate
    /// polls every frame.
    /// </summary>
    private bool _bInQueue;
    private float _remainTime;

    private Image _imgIcon;
    private Image _imgLevelFlag;
    private TextMeshProUGUI _textLevel;
    private TextMeshProUGUI _textName;
    private GameObject _goProgress;
    private Image _imgProgress;
    private TextMeshProUGUI _textTime;
    private Button _btnInteract;
    private Image _imgUnlock;
    private Image _imgCanUpgrade;
    private Image _imgLock;
    private Image _imgWarning;

    #region 生命周期绑定和注册

    /// 绑定脚本组件
    public override void BindScriptComponent()
    {
        _imgIcon = FindChildComponent<UnityEngine.UI.Image>("m_imgIcon");
        _imgLevelFlag = FindChildComponent<UnityEngine.UI.Image>("m_imgLevelFlag");
        _textLevel = FindChildComponent<TMPro.TextMeshProUGUI>("m_imgLevelFlag/m_textLevel");
        _textName = FindChildComponent<TMPro.TextMeshProUGUI>("m_textName");
        _goProgress = FindChild("m_goProgress").gameObject;
        _imgProgress = FindChildComponent<UnityEngine.UI.Image>("m_goProgress/m_imgProgress");
        _textTime = FindChildComponent<TMPro.TextMeshProUGUI>("m_goProgress/m_textTime");
        _btnInteract = FindChildComponent<UnityEngine.UI.Button>("m_btnInteract");
        _imgUnlock = FindChildComponent<UnityEngine.UI.Image>("m_btnInteract/m_imgUnlock");
        _imgCanUpgrade = FindChildComponent<UnityEngine.UI.Image>("m_btnInteract/m_imgCanUpgrade");
        _imgLock = FindChildComponent<UnityEngine.UI.Image>("m_btnInteract/m_imgLock");
        _imgWarning = FindChildComponent<UnityEngine.UI.Image>("m_imgWarning");
        _btnInteract.onClick.AddListener(OnClick_btnInteractBtn);
    }


    /// 注册组件事件
    public override void RegisterEvent()
    {
        AddUIEvent<Skill>(SkillEvent.OnSkillResearchStart, OnSkillResearchStart);
        AddUIEvent<Skill>(SkillEvent.OnSkillResearchComplete, OnSkillResearchComplete);
    }

    private void OnSkillResearchStart(Skill skill)
    {
        // Every tile receives the event, so each ignores skills other than its own.
        if (skill.ID != _skill.ID)
        {
            return;
        }

        if (skill.State == SkillState.CanUnlock)
        {
            RefreshSkillWhenCanUnlock();
        }
        else
        {
            RefreshSkillWhenCanUpgrade();
        }
    }

    private void OnSkillResearchComplete(Skill skill)
    {
        // 解锁后续技能
        if (_skill.State == SkillState.Locked && skill.ID == _skill.Config.PreSkill)
        {
            // When the finished skill is this locked skill's prerequisite, the tile is redrawn
            // with the can-unlock look and no other check runs.
            RefreshSkillWhenCanUnlock();
            return;
        }

        if (skill.ID != _skill.ID)
        {
            return;
        }

        // After completion the skill has either reached its top level or can be upgraded further,
        // and the layout follows that state.
        if (skill.State == SkillState.MaxLevel)
        {
            RefreshSkillWhenMaxLevel();
        }
        else
        {
            RefreshSkillWhenCanUpgrade();
        }
    }

    #endregion

    #region 事件响应

    private void OnClick_btnInteractBtn()
    {
        ModuleLocator.UI.ShowUI<StaffSkillInfoView>(_skill);
    }

    public override void OnUpdate()
    {
        if (_bInQueue)
        {
            // Polled rather than counted down locally, so the clock follows any change the
            // research system makes to the task.
            _remainTime = GameSystemLocator.SkillResearchSystem.GetResearchTaskState(_skill.ID).remainTime;
            if (_skill.State == SkillState.CanUnlock)
            {
                // The bar shrinks from full to empty as time runs out: 30 s left of a 120 s unlock
                // gives 0.25.
                _imgProgress.fillAmount = _remainTime / _skill.Config.UnlockTime;
            }

            if (_skill.State == SkillState.CanUpgrade)
            {
                _imgProgress.fillAmount = _remainTime / _skill.LevelConfig.UpgradeTimeCost;
            }

            // Truncation passes 59 for 59.8 s left.
            _textTime.text = ((int)_remainTime).FormatSecondsToHHMMSS();
        }
    }

    #endregion

    /// 刷新技能条目
    public void RefreshSkillItem(Skill skill)
    {
        _skill = skill;
        _imgIcon.SetSprite(skill.Config.Icon);
        _textName.text = skill.Config.Name.Localize();
        // States outside these four leave the layout from any earlier refresh in place.
        switch (skill.State)
        {
            case SkillState.Locked:
                RefreshSkillWhenLocked();
                break;
            case SkillState.CanUnlock:
                RefreshSkillWhenCanUnlock();
                break;
            case SkillState.MaxLevel:
                RefreshSkillWhenMaxLevel();
                break;
            case SkillState.CanUpgrade:
                RefreshSkillWhenCanUpgrade();
                break;
        }
    }

    /// <summary>
    /// Grayed icon with only the lock mark, and no level, progress or warning.
    /// </summary>
    private void RefreshSkillWhenLocked()
    {
        _imgIcon.ToggleGrayscale(true);
        _goProgress.SetActive(false);
        _textLevel.enabled = false;
        _imgLevelFlag.enabled = false;
        _imgCanUpgrade.enabled = false;
        _imgUnlock.enabled = false;
        _imgLock.enabled = true;
        _imgWarning.enabled = false;
    }

    private void RefreshSkillWhenCanUnlock()
    {
        _imgIcon.ToggleGrayscale(true);
        _goProgress.SetActive(false);
        _textLevel.enabled = false;
        _imgLevelFlag.enabled = false;
        _imgCanUpgrade.enabled = false;
        _imgLock.enabled = false;

        (bool inQueue, float remainTime) researchState = GameSystemLocator.SkillResearchSystem.GetResearchTaskState(_skill.ID);
        // Caching the queue state here is what switches OnUpdate's polling on or off.
        _bInQueue = researchState.inQueue;
        _remainTime = researchState.remainTime;
        if (_bInQueue)
        {
            // A queued unlock shows the progress bar in place of the name and the unlock mark.
            _goProgress.SetActive(true);
            _imgWarning.enabled = false;
            _textName.enabled = false;
            _imgUnlock.enabled = false;
        }
        else
        {
            _imgUnlock.enabled = true;
            _goProgress.SetActive(false);
            // The warning mark appears when the player holds at least the unlock cost in research
            // points.
            if (GameSystemLocator.PlayerSystem.HasEnoughItem((int)ItemID.ResearchPoint, _skill.Config.UnlockCost))
            {
                _imgWarning.enabled = true;
            }
            else
            {
                _imgWarning.enabled = false;
            }
        }
    }

    /// <summary>
    /// Colored icon with level flag; a queued upgrade shows the progress bar in place of the name
    /// and upgrade mark, otherwise the upgrade mark shows.
    /// </summary>
    private void RefreshSkillWhenCanUpgrade()
    {
        _imgWarning.enabled = false;
        _imgLock.enabled = false;
        _imgUnlock.enabled = false;
        _imgLevelFlag.enabled = true;
        _textLevel.enabled = true;
        _textLevel.text = $"Lv {_skill.Level}";
        _imgIcon.ToggleGrayscale(false);

        (bool inQueue, float remainTime) researchState = GameSystemLocator.SkillResearchSystem.GetResearchTaskState(_skill.ID);
        _bInQueue = researchState.inQueue;
        _remainTime = researchState.remainTime;
        if (_bInQueue)
        {
            _imgCanUpgrade.enabled = false;
            _goProgress.SetActive(true);
            _textName.enabled = false;
        }
        else
        {
            _textName.enabled = true;
            _imgCanUpgrade.enabled = true;
            _goProgress.SetActive(false);
        }
    }

    /// <summary>
    /// Shows Max in the level text and hides every action mark and the progress bar.
    /// </summary>
    private void RefreshSkillWhenMaxLevel()
    {
        _imgWarning.enabled = false;
        _goProgress.SetActive(false);
        _imgLock.enabled = false;
        _imgCanUpgrade.enabled = false;
        _imgUnlock.enabled = false;
        _textLevel.text = "Max";
        _textName.enabled = true;
    }
}
