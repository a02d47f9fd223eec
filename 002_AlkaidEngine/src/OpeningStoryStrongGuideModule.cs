/*
 * A single-step opening story guide that is ready only after the GPC construction guide is
 * completed. IntroductionStep3 requests it two frames into its exit.
 */
using AlkaidEngine;

public class OpeningStoryStrongGuideModule : StrongGuideModule
{
    public OpeningStoryStrongGuideModule()
    {
        ModuleType = GuideModuleType.OpeningStory;
        var step1 = new OpeningStoryGuideStep1(this);
        _guideSteps.Add(step1);
    }

    public override bool IsPrepare()
    {
        if (!GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.GPCConstructionGuide))
            return false;
        return true;
    }
}
