/*
 * Single skill tile in the staff training list. RefreshWidgetBySkill stores the skill and staff
 * and shows the skill's icon, level text and localized name. Tapping the tile opens
 * StaffSkillInfoView with the same two objects.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine.UI;

public class SkillTrainingItemWidget : UIWidget
{
    private Staff _trainingStaff;
    private Skill _skill;
    private Image _imgIcon;
    private Image _imgLevelFlag;
    private TextMeshProUGUI _textLevel;
    private TextMeshProUGUI _textName;
    private Button _btnInteract;
    // 初始化UI组件引用
    public override void BindScriptComponent()
    {
        _imgIcon = FindChildComponent<Image>("m_imgIcon");
        _imgLevelFlag = FindChildComponent<Image>("m_imgLevelFlag");
        _textLevel = FindChildComponent<TextMeshProUGUI>("m_imgLevelFlag/m_textLevel");
        _textName = FindChildComponent<TextMeshProUGUI>("m_textName");
        _btnInteract = FindChildComponent<Button>("m_btnInteract");
        _btnInteract.onClick.AddListener(OnClick_btnInteractBtn);
    }

    /// <summary>
    /// 打开员工技能界面
    /// </summary>
    private void OnClick_btnInteractBtn()
    {
        // Passes the skill and staff kept by the latest RefreshWidgetBySkill call; both fields are
        // unset before the first refresh.
        ModuleLocator.UI.ShowUI<StaffSkillInfoView>(_skill, _trainingStaff);
    }

    // 刷新显示
    public void RefreshWidgetBySkill(Skill skill,Staff staff)
    {
        _skill = skill;
        _trainingStaff = staff;
        _imgIcon.SetSprite(skill.Config.Icon);
        // The MaxLevel state replaces the number with "Lv Max". Otherwise the text is built from
        // the level, e.g. level 3 reads "Lv3".
        if (skill.State == SkillState.MaxLevel)
        {
            _textLevel.text = "Lv Max";
        }
        else
        {
            _textLevel.text = $"Lv{skill.Level}";
        }

        _textName.text = skill.Config.Name.Localize();
    }
}
