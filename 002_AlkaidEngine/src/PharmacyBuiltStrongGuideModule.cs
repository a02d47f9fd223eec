/*
 * Builds the pharmacy-built guide for map 1. The steps are added in this order: a camera dialogue
 * on the zone, function steps that point at facility upgrade buttons and staff training controls,
 * a recruit step, and a last step that hands over to the completion module. The function and
 * recruit steps skip themselves once their facility is built or their staff is recruited.
 */
using AlkaidEngine;

public class PharmacyBuiltStrongGuideModule : StrongGuideModule
{
	private int _zoneID = 301101;
	
	public PharmacyBuiltStrongGuideModule()
	{
		ModuleType = GuideModuleType.PharmacyBuilt;
		
		MapID = 1;

		var guideStep1=new PharmacyBuiltGuideStep1(this);
		guideStep1.ZoneId = _zoneID;
		guideStep1.DialogueID = "1199912";
		_guideSteps.Add(guideStep1);

		var guideStep2 = new PharmacyFunctionGuideStep(this);
		// This matches _zoneID, which the other steps use.
		guideStep2.ZoneID = 301101;
		guideStep2.FacilityID = 30110101;
		guideStep2.HollowRectPath = "FacilityViewCanvas/UpgradeDesc/BtnLevelUp";
		guideStep2.DialogueID = "1199913";
		guideStep2.StepID = 2;
		guideStep2.ArrowStyle = 4;

		_guideSteps.Add(guideStep2);
		
		var guideStep3 = new PharmacyFunctionGuideStep(this);
		guideStep3.ZoneID = 301101;
		guideStep3.FacilityID = 30110105;
		// This step has no HollowRectPath, so PharmacyFunctionGuideStep points at the facility's
		// own widget instead of a child path.
		guideStep3.DialogueID = "1199914";
		guideStep3.StepID = 3;
		guideStep3.ArrowStyle = 3;
		_guideSteps.Add(guideStep3);

		var guideStep4 = new PharmacyFunctionGuideStep(this);
		guideStep4.ZoneID = 301101;
		guideStep4.FacilityID = 30110105;
		guideStep4.HollowRectPath = "FacilityViewCanvas/UpgradeDesc/BtnLevelUp";
		guideStep4.DialogueID = "1199915";
		guideStep4.StepID = 4;
		guideStep4.ArrowStyle = 4;
		_guideSteps.Add(guideStep4);

		var guideStep7 = new PharmacyFunctionGuideStep(this);
		guideStep7.ZoneID = 301101;
		// Setting StaffIndex makes this step skippable once staff 0 of the zone is recruited.
		guideStep7.StaffIndex = 0;
		guideStep7.HollowRectPath = "ToggleGroup/m_staffToggle/Background";
		guideStep7.DialogueID = "1199918";
		guideStep7.StepID = 7;
		guideStep7.ArrowStyle = 2;
		_guideSteps.Add(guideStep7);
		

		var guideStep8 = new PharmacyFunctionGuideStep(this);
		guideStep8.ZoneID = 301101;
		guideStep8.StaffIndex = 0;
		guideStep8.HollowRectPath = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
		guideStep8.DialogueID = "1199919";
		guideStep8.StepID = 8;
		guideStep8.ArrowStyle = 4;
		_guideSteps.Add(guideStep8);
		

		var guideStep9 = new PharmacyRecruitGuideStep1(this);
		guideStep9.ZoneID = 301101;
		guideStep9.StaffIndex = 0;
		guideStep9.HollowRectPath = "img_PopupBg/StaffContent/Content/m_StaffInfo_1/m_btnHire";
		guideStep9.DialogueID = "1199938";
		guideStep9.ArrowStyle = 2;
		_guideSteps.Add(guideStep9);

		// The final step completes itself and starts the PharmacyBuiltDialogueComplete module.
		var guideStep10 = new PharmacyLastDialogueGuideStep(this);
		guideStep10.DialogueGroup = 5;
		guideStep10.ZoneID = _zoneID;
		_guideSteps.Add(guideStep10);

	}

    public override bool IsPrepare()
    {
		var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(_zoneID);
		
        if (!zone.IsUnlocked())
        {
			if (zone.IsInBuilding())
			{
				return true;
			}
		}
		// Every path returns true, so the zone checks above do not change the result.
		return true;
    }

    public override bool CanCompleteDirectly()
    {
		// The guide finishes without running when the player is on a map other than MapID (1).
		if(GameSystemLocator.PlayerSystem.CurMapID != MapID)
        {
			return true;
        }

		//药房某一些建筑升级或过程中的员工存在不可推荐的，都可以停指引
		if (GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(_zoneID).GetValidateDCount()>0)
        {
			return true;
        }

		return false;
    }
}
