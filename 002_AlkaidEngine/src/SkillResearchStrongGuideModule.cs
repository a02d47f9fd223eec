/*
 * Three-step skill research guide: press the research button on the main view, select a skill in
 * the research view, then press the research button in the skill info view. It is ready once the
 * ResearchLaboratory feature is unlocked.
 */
using AlkaidEngine;
using GameConfig;

public class SkillResearchStrongGuideModule : StrongGuideModule
{
	public SkillResearchStrongGuideModule()
	{
		ModuleType = GuideModuleType.SkillResearch;

		CommonClickDialogueGuideStep guideStep = new CommonClickDialogueGuideStep(this);
		guideStep.DialogueID = "1199951";
		guideStep.HollowPath = "m_btnResearch";
		guideStep.ViewType = typeof(GameMainView);
		guideStep.DialogueStyle = (int)DialogueUIStyleType.StyleBottom;
		_guideSteps.Add(guideStep);

		// This step reads its target from SkillResearchView, which has to be open by the time it
		// is entered.
		SkillSelectGuideStep guideStep1 = new SkillSelectGuideStep(this);
		guideStep1.DialogueID = "1199952";
		guideStep1.ArrowStyle = 1;
		_guideSteps.Add(guideStep1);

		CommonFunctionGuideStep guideStep2 = new CommonFunctionGuideStep(this);
		guideStep2.DialogueID = "1199953";
		guideStep2.ViewType = typeof(StaffSkillInfoView);
		guideStep2.HollowPath = "Content/m_goResearch/m_btnResearch";
		guideStep2.ArrowStyle = (int)HollowRectCornerType.TopRight;
		_guideSteps.Add(guideStep2);
	}

    public override bool IsPrepare()
    {
		if (GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.ResearchLaboratory))
			return true;

		return false;
    }
}
