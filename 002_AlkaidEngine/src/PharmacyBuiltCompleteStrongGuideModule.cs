/// <summary>
/// Two-step guide module: a dialogue bubble over the first patient, then the common last step; it
/// is always ready to start and never completes directly.
/// </summary>
public class PharmacyBuiltCompleteStrongGuideModule : StrongGuideModule
{
	public PharmacyBuiltCompleteStrongGuideModule()
	{
		ModuleType = GuideModuleType.PharmacyBuiltDialogueComplete;

		var guideStep1=new PharmacyBuiltCompleteGuideStep(this);
		_guideSteps.Add(guideStep1);
		
		var guideStep2 = new GuideCommonLastStep(this);
		_guideSteps.Add(guideStep2);

	}

    public override bool IsPrepare()
    {
		return true;
    }

    public override bool CanCompleteDirectly()
    {
		return false;
    }
}
