/*
 * Four steps for claiming research points: press the world button on the main view, read a
 * dialogue on the world map, press the research claim button, then the double button on the
 * offline earnings view. The guide starts once the ResearchPointClaim feature is unlocked. It
 * completes directly when the ClaimResearchPoint event mask is already set in save data.
 */
using AlkaidEngine;
using GameConfig;

public class ResearchPointClaimStrongGuideModule : StrongGuideModule
{
	public ResearchPointClaimStrongGuideModule()
	{
		ModuleType = GuideModuleType.ResearchPointClaim;

		CommonClickDialogueGuideStep guideStep = new CommonClickDialogueGuideStep(this);
		guideStep.DialogueID = "1199957";
		guideStep.HollowPath = "m_btnWorld";
		guideStep.ViewType = typeof(GameMainView);
		guideStep.DialogueStyle = (int)DialogueUIStyleType.StyleBottom;
		_guideSteps.Add(guideStep);

		CommonClickDialogueGuideStep guideStep1 = new CommonClickDialogueGuideStep(this);
		guideStep1.DialogueID = "1199958";
		// Each step names the view type that holds its HollowPath target.
		guideStep1.ViewType = typeof(WorldMapView);
		guideStep1.DialogueStyle = (int)DialogueUIStyleType.StyleBottom;
		guideStep1.ClickAnyWhere = true;
		guideStep1.HollowPath = "MapNode/m_goLevelWidgetRoot/UP_LevelWidget1/m_imgRPbg";
		_guideSteps.Add(guideStep1);

		CommonFunctionGuideStep guideStep2 = new CommonFunctionGuideStep(this);
		guideStep2.DialogueID = "1199959";
		guideStep2.ViewType = typeof(WorldMapView);
		guideStep2.HollowPath = "m_goGetResearch/m_btnGetResearch";
		guideStep2.ArrowStyle = (int)HollowRectCornerType.BottomLeft;
		_guideSteps.Add(guideStep2);

		CommonFunctionGuideStep guideStep3 = new CommonFunctionGuideStep(this);
		guideStep3.DialogueID = "1199960";
		guideStep3.ViewType = typeof(OfflineEarningView);
		guideStep3.HollowPath = "Operate/m_btnDouble";
		guideStep3.ArrowStyle = (int)HollowRectCornerType.TopRight;
		// UserData hands EarningType.ResearchPoint to the last step along with its view type.
		guideStep3.UserData = EarningType.ResearchPoint;
		_guideSteps.Add(guideStep3);
	}

    public override bool IsPrepare()
    {
		if (!GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.ResearchPointClaim))
			return false;

		return true;
    }

    public override bool CanCompleteDirectly()
    {
		return GameSystemLocator.SaveDataSystem.CheckEventMask(EventMask.ClaimResearchPoint);
    } 
}
