/*
 * Reads the selected staff from the open FacilityUpgradeView and picks a skill slot from its rank.
 * It then anchors a left-styled, non-fullscreen dialogue to that slot's background.
 */
using AlkaidEngine;
using GameConfig;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class SkillTrainingStrongGuideStep1:GuideStep
{
   public string DialogueID;
    public SkillTrainingStrongGuideStep1(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        // The view must be open and have a selected staff, since both are used without checks.
        var ui = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        GuideUIStyle guideUIStyle = new GuideUIStyle();
        guideUIStyle.DialogContent = ModuleLocator.Localization.GetString(DialogueID);

        var staff = ui.SelectedStaff;
        // Starts at 0 so every rank the switch does not list uses the first slot.
        var selectStaffIndex = 0;
        // The skill slot depends on rank: Purple uses slot 1, Orange uses slot 2, any other rank slot 0.
        switch(staff.Rank)
        {
            case RankType.Purple:
                selectStaffIndex = 1;
                break;
            case RankType.Orange:
                selectStaffIndex = 2;
                break;
        }
        // Rank Orange gives "m_SkillInfo2" in this path.
        var skillPath = string.Format("StaffViewCanvas/StaffDesc/Skills/m_SkillInfo{0}/m_imgSkillBg", selectStaffIndex);
        // A slot path that is absent from the view gives a null target.
        guideUIStyle.TargetTransform = ui.rectTransform.Find(skillPath);
        guideUIStyle.DialogueStyle = (int)DialogueUIStyleType.StyleLeft;

        ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(guideUIStyle);
    }

    public override void OnExit()
    {
    }
}
