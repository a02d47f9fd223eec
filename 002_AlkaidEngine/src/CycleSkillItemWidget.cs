/*
 * Fills one skill slot of a staff card. The background color follows the staff's rank, and the
 * effect text and icon come from the skill at the given index. A slot whose index is past the end
 * of the staff's skill list is hidden instead.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CycleSkillItemWidget : UIWidget
{
    private Image _imgSkillBg;
    private TextMeshProUGUI _textLv;
    private TextMeshProUGUI _textSkillEff;
    private Image _imgSkillIcon;
    private TextMeshProUGUI _textNewHint;

    public override void BindScriptComponent()
    {
        _imgSkillBg = FindChildComponent<Image>("m_imgSkillBg");
        _textLv = FindChildComponent<TextMeshProUGUI>("m_textLv");
        _textSkillEff = FindChildComponent<TextMeshProUGUI>("m_textSkillEff");
        _imgSkillIcon = FindChildComponent<Image>("m_imgSkillIcon");
        _textNewHint = FindChildComponent<TextMeshProUGUI>("m_textNewHint");
    }

    public void RefreshWidget(Staff staff, int skillIndex)
    {
        // This method never re-activates a hidden slot. A slot hidden for one staff stays hidden
        // if the widget is later refreshed with a staff who has more skills.
        if (skillIndex >= staff.Skills.Count)
        {
            rectTransform.gameObject.SetActive(false);
            return;
        }

        var skill = staff.Skills[skillIndex];

        // 填充技能背景
        _imgSkillBg.SetColorByRank(staff.Rank);
        // The level text is hidden on every refresh; only the effect text and icon are shown.
        _textLv.gameObject.SetActive(false);
        // 填充技能效果
        _textSkillEff.text = skill.GetAttrValueString();
        _imgSkillIcon.SetSprite(skill.Config.Icon);
    }
}
