/// <summary>
/// Builds the government subsidy guide as three ordered steps: a dialogue at the UI instigator, a
/// highlight of m_btnAD in the cycle event detail view with arrow style 2, and the shared last
/// step. IsPrepare always returns true.
/// </summary>
public class GovernmentSubsidyStrongGuideModule : StrongGuideModule
{
    public GovernmentSubsidyStrongGuideModule()
    {
        ModuleType = GuideModuleType.GovernmentSubsidy;
        GovernmentSubsidyGuideStep1 step1 = new GovernmentSubsidyGuideStep1(this);
        step1.DialogueID = "1199931";
        _guideSteps.Add(step1);

        GovernmentSubsidyGuideStep2 step2 = new GovernmentSubsidyGuideStep2(this);
        step2.DialogueID = "1199932";
        step2.HollowPath = "m_btnAD";
        step2.ArrowStyle = 2;
        _guideSteps.Add(step2);

        GuideCommonLastStep step3 = new GuideCommonLastStep(this);
        _guideSteps.Add(step3);
    }

    public override bool IsPrepare()
    {
        return true;
    }
}
