/*
 * Shows a staff card for the staff stored in CycleEventSystem.DevelopmentProjectAuxData.Item1:
 * name, level, portrait, rank colors and up to six skill slots. BindScriptComponent creates the
 * six CycleSkillItemWidget children by path. RefreshWidget gives each of them the same staff with
 * its own slot index, so slots beyond the staff's skill count hide themselves.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CycleSkillTrainResultWidget : UIWidget
{
    /// <summary>
    /// Six matches the m_SkillInfo0 to m_SkillInfo5 children. Both loops below also use the literal
    /// 6, so all three must change together.
    /// </summary>
    private CycleSkillItemWidget[] _cycleSkillItemWidget = new CycleSkillItemWidget[6];

    private TextMeshProUGUI _textLevel;
    private TextMeshProUGUI _textStaffName;
    private Image _imgIcon;
    private Image _rankCardBg;
    private Image _iconRankBg;

    public override void BindScriptComponent()
    {
        _textStaffName = FindChildComponent<TextMeshProUGUI>("StaffViewCanvas/StaffDesc/m_textStaffName");
        _textLevel =
            FindChildComponent<TextMeshProUGUI>("StaffViewCanvas/StaffDesc/img_Levelbg/m_staffLevel");
        _imgIcon = FindChildComponent<Image>("StaffViewCanvas/StaffDesc/StaffIcon");
        _rankCardBg = FindChildComponent<Image>("StaffViewCanvas/StaffDesc/StaffRankCardBg");
        _iconRankBg = FindChildComponent<Image>("StaffViewCanvas/StaffDesc/StaffIconBg");

        for (int i = 0; i < 6; i++)
        {
            var widget =
                CreateWidget<CycleSkillItemWidget>(rectTransform, $"StaffViewCanvas/StaffDesc/Skills/m_SkillInfo{i}");
            _cycleSkillItemWidget[i] = widget;
        }
    }

    public void RefreshWidget()
    {
        // The staff is read when RefreshWidget runs, so DevelopmentProjectAuxData must already
        // hold the staff to show at that time.
        var staff = GameSystemLocator.CycleEventSystem.DevelopmentProjectAuxData.Item1;
        _textStaffName.text = staff.FirstName;
        _textLevel.text = staff.Level.ToString();
        _imgIcon.SetSprite(staff.PortraitIcon);
        _rankCardBg.SetColorByRank(staff.Rank);
        _iconRankBg.SetColorByRank(staff.Rank);

        for (int i = 0; i < 6; i++)
        {
            _cycleSkillItemWidget[i].RefreshWidget(staff, i);
        }
    }
}
