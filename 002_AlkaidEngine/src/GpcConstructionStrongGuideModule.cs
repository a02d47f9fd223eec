/// <summary>
/// Assembles the GPC construction guide for zone 101101 as seven ordered steps: an opening
/// dialogue, three facility steps, two staff steps and the hire step. The middle five share
/// GPCFuncGuideStep and differ only in fields, so each reports itself skippable once its facility
/// is built or staff slot 0 is recruited. OpeningStoryStrongGuideModule stays unready until this
/// guide is completed.
/// </summary>
public class GpcConstructionStrongGuideModule : StrongGuideModule
{
    public GpcConstructionStrongGuideModule()
    {
        ModuleType = GuideModuleType.GPCConstructionGuide;
        GPCDialogueGuideStep1 step1 = new GPCDialogueGuideStep1(this);
        step1.DialogueID = "1199901";
        _guideSteps.Add(step1);

        GPCFuncGuideStep step2 = new GPCFuncGuideStep(this);
        step2.ZoneID = 101101;
        step2.FacilityID = 10110101;
        step2.HollowRectPath = "FacilityViewCanvas/UpgradeDesc/BtnLevelUp";
        step2.DialogueID = "1199902";
        step2.StepID = 2;
        step2.ArrowStyle = 4;
        _guideSteps.Add(step2);

        // With no HollowRectPath, this step highlights the widget of facility 10110104 itself.
        // Step4 then points at the level-up button for the same facility.
        GPCFuncGuideStep step3 = new GPCFuncGuideStep(this);
        step3.ZoneID = 101101;
        step3.FacilityID = 10110104;
        step3.DialogueID = "1199903";
        step3.StepID = 3;
        step3.ArrowStyle = 3;
        _guideSteps.Add(step3);

        GPCFuncGuideStep step4 = new GPCFuncGuideStep(this);
        step4.ZoneID = 101101;
        step4.FacilityID = 10110104;
        step4.HollowRectPath = "FacilityViewCanvas/UpgradeDesc/BtnLevelUp";
        step4.DialogueID = "1199904";
        step4.StepID = 4;
        step4.ArrowStyle = 4;
        _guideSteps.Add(step4);

        // Step order comes from the Add calls, not from StepID, which jumps from 4 to 7 here.
        GPCFuncGuideStep step7 = new GPCFuncGuideStep(this);
        step7.ZoneID = 101101;
        // No FacilityID is set, so only the staff check applies to this step.
        step7.StaffIndex = 0;
        step7.HollowRectPath = "ToggleGroup/m_staffToggle/Background";
        step7.DialogueID = "1199907";
        step7.StepID = 7;
        step7.ArrowStyle = 4;
        _guideSteps.Add(step7);

        GPCFuncGuideStep step8 = new GPCFuncGuideStep(this);
        step8.ZoneID = 101101;
        step8.StaffIndex = 0;
        step8.HollowRectPath = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
        step8.DialogueID = "1199908";
        step8.StepID = 8;
        step8.ArrowStyle = 4;
        _guideSteps.Add(step8);

        // This step also checks staff slot 0, so recruiting that staff makes steps 7, 8 and 9 all
        // report skippable.
        GPCStaffRecruitGuideStep step9 = new GPCStaffRecruitGuideStep(this);
        step9.ZoneID = 101101;
        step9.HollowRectPath = "img_PopupBg/StaffContent/Content/m_StaffInfo_1/m_btnHire";
        step9.DialogueID = "1199909";
        step9.ArrowStyle = 2;
        _guideSteps.Add(step9);
    }

    public override bool IsPrepare()
    {
        return true;
    }
}
