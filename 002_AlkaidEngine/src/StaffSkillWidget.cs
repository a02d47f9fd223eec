/*
 * One skill slot on a staff's skill panel, drawn in one of four states by whichever refresh the
 * owner calls. The states are a learned skill, an empty slot that can start learning, a skill
 * being learned with a live countdown, and a locked slot showing the rank that unlocks it. The
 * state decides which view a click opens, and OnUpdate polls the training system only while a
 * skill is being learned. Two private handlers move the slot from can-learn to learning, and from
 * learning to learned, when they are called with the matching staff and skill.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AlkaidEngine.Utility;

public class StaffSkillWidget : UIWidget
{
    /// <summary>
    /// Learning-task index passed to the training system. It is set only by RefreshWhenCanLearn.
    /// </summary>
    private int _taskIndex;
    /// <summary>
    /// Slot position kept by RefreshWidgetBySkill and reused when a finished skill redraws the
    /// slot.
    /// </summary>
    private int _index;

    private Staff _staff;
    private Skill _skill;
    private enum SkillState
    {
        Learned,
        CanLearn,
        Locked,
        LearnSpeedUp,
    }

    private SkillState _skillState;

    private Image _imgSkillBg;
    private TextMeshProUGUI _textSkillEff;
    private Image _imgAddSkill;
    private TextMeshProUGUI _textUnlock;
    private Image _imgSkillIcon;
    private Image _imgLock;
    private TextMeshProUGUI _textTime;
    private Button _btnClick;

    public override void BindScriptComponent()
    {
        _imgSkillBg = FindChildComponent<Image>("m_imgSkillBg");
        _textSkillEff = FindChildComponent<TextMeshProUGUI>("m_textSkillEff");
        _imgAddSkill = FindChildComponent<Image>("m_imgAddSkill");
        _textUnlock = FindChildComponent<TextMeshProUGUI>("m_textUnlock");
        _imgSkillIcon = FindChildComponent<Image>("m_imgSkillIcon");
        _imgLock = FindChildComponent<Image>("m_imgLock");
        _textTime = FindChildComponent<TextMeshProUGUI>("m_textTime");
        _btnClick = FindChildComponent<Button>("m_btnClick");

        _btnClick.onClick.AddListener(OnClick_btnClickBtn);
    }

    /// <summary>
    /// Locked slots match no case, so clicking them does nothing.
    /// </summary>
    private void OnClick_btnClickBtn()
    {
        switch (_skillState)
        {
            case SkillState.Learned:
                ModuleLocator.UI.ShowUI<StaffSkillInfoView>(_skill, _staff);
                break;

            case SkillState.CanLearn:
                ModuleLocator.UI.ShowUI<SkillTrainingListView>(_staff);
                break;

            case SkillState.LearnSpeedUp:
                ModuleLocator.UI.ShowUI<StaffTrainingQueueView>();
                break;
        }
    }

    public override void RegisterEvent()
    {
    }

    /// <summary>
    /// The training system returns a tuple whose first item says whether the task is still learning
    /// and whose third item holds its remaining seconds. Those seconds are truncated to whole
    /// numbers before formatting.
    /// </summary>
    public override void OnUpdate()
    {
        if (_skillState != SkillState.LearnSpeedUp)
            return;

        var data = GameSystemLocator.StaffTrainingSystem.GetLearningTaskState(_staff, _taskIndex);

        var isLearning = data.Item1;
        var remainTime = data.Item3;

        if (isLearning)
        {
            _textTime.text = ((int)remainTime).FormatSecondsToHHMMSS();
        }
    }

    /// <summary>
    /// A null skill hides the slot, but only after the fields have been overwritten. Each of the
    /// three state refreshes sets every child element on or off, so no element keeps the look of a
    /// previous state.
    /// </summary>
    public void RefreshWidgetBySkill(Staff staff, Skill skill, int index)
    {
        _staff = staff;
        _skill = skill;
        _index = index;
        if (skill == null)
        {
            gameObject.SetActive(false);
            return;
        }

        _skillState = SkillState.Learned;

        rectTransform.gameObject.SetActive(true);
        _imgSkillIcon.enabled = true;
        _imgSkillIcon.SetSprite(skill.Config.Icon);
        _textSkillEff.enabled = true;
        _textSkillEff.text = skill.GetAttrValueString();
        _imgAddSkill.enabled = false;
        _textTime.enabled = false;
        _imgLock.enabled = false;
        _textUnlock.enabled = false;
        _imgSkillBg.color = Color.white;
    }

    public void RefreshWhenCanLearn(Staff staff, int index)
    {
        _staff = staff;
        _taskIndex = index;

        rectTransform.gameObject.SetActive(true);
        _imgLock.enabled = false;
        _textUnlock.enabled = false;
        _imgSkillBg.color = Color.white;

        // The second tuple item is the id of the skill being learned, used to fetch the Skill for
        // its icon.
        var data = GameSystemLocator.StaffTrainingSystem.GetLearningTaskState(staff, index);
        var isLearning = data.Item1;
        var skillID = data.Item2;

        if (!isLearning)
        {
            _skillState = SkillState.CanLearn;

            _imgSkillIcon.enabled = false;
            _textSkillEff.enabled = false;
            _imgAddSkill.enabled = true;
            _textTime.enabled = false;
            _imgSkillBg.color = Color.white;
        }
        else
        {
            _skillState = SkillState.LearnSpeedUp;

            _skill = GameSystemLocator.SkillResearchSystem.GetSkill(skillID);

            _imgSkillIcon.enabled = true;
            _imgSkillIcon.SetSprite(_skill.Config.Icon);
            _textSkillEff.enabled = false;
            _imgAddSkill.enabled = false;
            _textTime.enabled = true;
        }
    }

    public void RefreshWhenUnlock(Staff staff)
    {
        // Only the state and the visuals change here; the staff is not stored. The text names the
        // next level as the unlock requirement, e.g. level 2 shows "Staff Rank 3".
        _skillState = SkillState.Locked;

        rectTransform.gameObject.SetActive(true);
        _imgSkillIcon.enabled = false;
        _textSkillEff.enabled = false;
        _textTime.enabled = false;
        _textUnlock.enabled = true;
        _textUnlock.text = "Staff Rank " + (staff.Level + 1).ToString();
        _imgLock.enabled = true;
        _imgAddSkill.enabled = false;
        _imgSkillBg.color = new Color(0.39607844f, 0.4392157f, 0.5176471f);
    }

    /// <summary>
    /// Acts only for a slot waiting to learn on this same staff. It switches to the countdown state
    /// only if the training system now reports this slot's task as learning.
    /// </summary>
    private void OnStaffStartTraining(Staff staff, Skill skill)
    {
        if (_skillState != SkillState.CanLearn)
            return;

        if (_staff != staff)
            return;

        var data = GameSystemLocator.StaffTrainingSystem.GetLearningTaskState(staff, _taskIndex);
        if (data.Item1)
        {
            _skill = skill;
            _skillState = SkillState.LearnSpeedUp;

            _imgSkillIcon.enabled = true;
            _imgSkillIcon.SetSprite(_skill.Config.Icon);
            _textSkillEff.enabled = false;
            _imgAddSkill.enabled = false;
            _textTime.enabled = true;
        }
    }

    /// <summary>
    /// Requires the learning state, the same staff and the same skill instance, then redraws the
    /// slot as learned at its stored position.
    /// </summary>
    private void OnStaffLearnedSKill(Staff staff, Skill skill)
    {
        if (_skillState != SkillState.LearnSpeedUp)
            return;
        if (_staff != staff)
            return;
        if (_skill != skill)
            return;

        RefreshWidgetBySkill(staff, skill, _index);
    }
}
