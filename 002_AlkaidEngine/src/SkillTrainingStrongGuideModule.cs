/*
 * Three-step skill training guide: a dialogue at the selected staff's skill slot, a dialogue over
 * the skill training list, then the research button. It is always ready and completes directly
 * once the StaffSkillLearn event mask is set.
 */
using AlkaidEngine;
using UnityEngine;

public class SkillTrainingStrongGuideModule : StrongGuideModule
{
	public SkillTrainingStrongGuideModule()
	{
		ModuleType = GuideModuleType.SkillTraining;

		SkillTrainingStrongGuideStep1 guideStep = new SkillTrainingStrongGuideStep1(this);
		guideStep.DialogueID = "1199948";
		_guideSteps.Add(guideStep);

		SkillTrainingStrongGuideStep2 guideStep1 = new SkillTrainingStrongGuideStep2(this);
		guideStep1.DialogueID = "1199949";
		guideStep1.HollowPath = "IllnessCatalogue/ScrollView/Viewport/Content";
		_guideSteps.Add(guideStep1);

		// This step gets both a hollow path and an arrow corner, while the previous one gets only
		// a path.
		SkillTrainingStrongGuideStep3 guideStep2 = new SkillTrainingStrongGuideStep3(this);
		guideStep2.DialogueID = "1199950";
		guideStep2.HollowPath = "Content/m_goResearch/m_btnResearch";
		guideStep2.ArrowStyle = (int)HollowRectCornerType.TopRight;
		_guideSteps.Add(guideStep2);

	}

    public override bool IsPrepare()
    {
		return true;
    }

    public override bool CanCompleteDirectly()
    {
		if (GameSystemLocator.SaveDataSystem.CheckEventMask(EventMask.StaffSkillLearn))
        {
			return true;
		}

		return false;
    }
}
