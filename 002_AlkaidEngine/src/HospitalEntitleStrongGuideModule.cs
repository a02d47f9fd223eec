/// <summary>
/// Runs the hospital introduction in three steps: a staff speech bubble, the hospital naming view,
/// then a second bubble whose step starts the opening story guide on exit. IsPrepare always returns
/// true.
/// </summary>
public class HospitalEntitleStrongGuideModule : StrongGuideModule
{
    public HospitalEntitleStrongGuideModule()
    {
        ModuleType = GuideModuleType.HospitalEntitle;
        var step1 = new IntroductionStep1(this);
        var step2 = new IntroductionStep2(this);
        var step3 = new IntroductionStep3(this);
        _guideSteps.Add(step1);
        _guideSteps.Add(step2);
        _guideSteps.Add(step3);
    }

    public override bool IsPrepare()
    {
        return true;
    }
}
