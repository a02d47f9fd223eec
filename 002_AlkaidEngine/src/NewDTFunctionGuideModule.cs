/*
 * Builds the new triage guide for zone 101101: a paused camera dialogue, three facility upgrade
 * steps, then two steps that point at the zone upgrade button and at its first reward icon.
 * IsPrepare always returns true. The guide counts as already done on maps above 1, or once the
 * Triage zone function is active.
 */
using AlkaidEngine;

public class NewDTFunctionGuideModule : StrongGuideModule
{
    public NewDTFunctionGuideModule()
    {
        ModuleType = GuideModuleType.NewDTFunctionGuide;

        NewDTFunctionGuideStep1 step1 = new NewDTFunctionGuideStep1(this);
        step1.DialogueID = "1199939";
        step1.ZoneId = 101101;
        _guideSteps.Add(step1);

        // Step2 and step4 both point at the level-up button, for facilities 10110101 and 10110104.
        // Step3 has no path, so it highlights the widget of facility 10110104.
        NewDTFunctionGuideFacilityUpgradeStep step2 = new NewDTFunctionGuideFacilityUpgradeStep(this);
        step2.ZoneID = 101101;
        step2.FacilityID = 10110101;
        step2.HollowRectPath = "FacilityViewCanvas/UpgradeDesc/BtnLevelUp";
        step2.DialogueID = "1199971";
        step2.StepID = 2;
        step2.ArrowStyle = 4;
        _guideSteps.Add(step2);

        NewDTFunctionGuideFacilityUpgradeStep step3 = new NewDTFunctionGuideFacilityUpgradeStep(this);
        step3.ZoneID = 101101;
        step3.FacilityID = 10110104;
        step3.DialogueID = "1199972";
        step3.StepID = 3;
        step3.ArrowStyle = 3;
        _guideSteps.Add(step3);

        NewDTFunctionGuideFacilityUpgradeStep step4 = new NewDTFunctionGuideFacilityUpgradeStep(this);
        step4.ZoneID = 101101;
        step4.FacilityID = 10110104;
        step4.HollowRectPath = "FacilityViewCanvas/UpgradeDesc/BtnLevelUp";
        step4.DialogueID = "1199973";
        step4.StepID = 4;
        step4.ArrowStyle = 4;
        _guideSteps.Add(step4);


        // Time stays paused from step1 through the facility steps. Step5's exit is the first to
        // set the time scale back to 1.
        NewDTFunctionGuideCommonStep step5 = new NewDTFunctionGuideCommonStep(this);
        step5.HollowPath = "FacilityViewCanvas/ZoneDesc/ZoneLevelExp/ZoneUpgradeBtn";
        step5.DialogueID = "1199974";
        step5.ArrowStyle = 4;
        step5.ZoneID = 101101;
        _guideSteps.Add(step5);

        NewDTFunctionGuideCommonStep step6 = new NewDTFunctionGuideCommonStep(this);
        step6.HollowPath = "FacilityViewCanvas/ZoneDesc/ZoneUpgradeCont/ZoneUpgradeReward1/Icon";
        step6.DialogueID = "1199975";
        step6.ArrowStyle = 4;
        step6.ZoneID = 101101;
        _guideSteps.Add(step6);
    }

    public override bool IsPrepare()
    {
        return true;
    }

    /// <summary>
    /// Example: on map 1 with Triage not active, both checks fail and this returns false.
    /// </summary>
    public override bool CanCompleteDirectly()
    {
        if (GameSystemLocator.PlayerSystem.CurMapID > 1)
            return true;
        if (GameSystemLocator.HospitalDispatchSystem.IsZoneFunctionTypeActive(GameConfig.ZoneFunctionType.Triage))
            return true;
        return false;
    }
}
