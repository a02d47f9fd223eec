/*
 * Builds the new patient awareness guide from four CommonFunctionGuideStep entries, each
 * configured with a view type, a hollow path and an arrow style, followed by the shared last step.
 * It is ready only when illness 1 is unlocked. It counts as already done off map 1, or when zone
 * 302101 is in any state other than E_CanUnlock.
 */
using AlkaidEngine;

public class NewPatientAwarenessStrongGuideModule : StrongGuideModule
{
    public NewPatientAwarenessStrongGuideModule()
    {
        ModuleType = GuideModuleType.NewPatientAwareness;
        var step1 = new CommonFunctionGuideStep(this);
        step1.DialogueID = "1199990";
        step1.ViewType = typeof(GameMainView);
        step1.HollowPath = "m_goLevelTarget/m_goPatientInfo/m_imgPatientIcon";
        step1.ArrowStyle = 1;
        // Only step1 sets CloseWithOutType, keeping GameMainView.
        step1.CloseWithOutType = typeof(GameMainView);
        _guideSteps.Add(step1);

        var step2 = new CommonFunctionGuideStep(this);
        step2.DialogueID = "1199991";
        step2.ViewType = typeof(PatientMainTipsView);
        step2.ArrowStyle = 2;
        step2.HollowPath = "Content/m_scrollDTSteps/Viewport/Content/DTStep1/m_btnClick";
        _guideSteps.Add(step2);

        var step3 = new CommonFunctionGuideStep(this);
        step3.DialogueID = "1199992";
        step3.ViewType = typeof(FunctionTipsView);
        step3.ArrowStyle = 2;
        step3.HollowPath = "Content/m_goRequireZone/m_btnBuildZone";
        _guideSteps.Add(step3);

        var step4 = new CommonFunctionGuideStep(this);
        step4.DialogueID = "1199911";
        step4.ViewType = typeof(BuildZoneView);
        step4.ArrowStyle = 3;
        step4.HollowPath = "BtnBuild";
        _guideSteps.Add(step4);

        GuideCommonLastStep step5 = new GuideCommonLastStep(this);
        _guideSteps.Add(step5);

    }

    public override bool IsPrepare()
    {
        // While illness 1 is still locked, the module reports not ready.
        if (GameSystemLocator.PlayerSystem.IsIllnessLocked(1))
        {
            return false;
        }
        return true;
    }

    public override bool CanCompleteDirectly()
    {
        if (GameSystemLocator.PlayerSystem.CurMapID != 1)
            return true;
        // Example: on map 1, once zone 302101 is in any state other than E_CanUnlock, this returns
        // true.
        if (GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(302101).ZoneState != ZoneState.E_CanUnlock)
            return true;
        return false;
    }
}
