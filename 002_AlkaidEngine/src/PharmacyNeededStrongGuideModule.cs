/*
 * Four-step guide on map 1: a camera dialogue on the pharmacy zone, the build button, a second
 * dialogue, then the speed-up button. It finishes without running when the player is on another
 * map, when the zone cannot be found, or when the zone is already unlocked or being built.
 */
using AlkaidEngine;

public class PharmacyNeededStrongGuideModule : StrongGuideModule
{
	public int ZoneID=301101;
	public PharmacyNeededStrongGuideModule()
	{
		ModuleType = GuideModuleType.PharmacyNeeded;

		MapID = 1;

		var guideStep1 = new PharmacyNeedGuideStep1(this);
		guideStep1.ZoneID = 301101;
		guideStep1.DialogueID = "1199910";
		_guideSteps.Add(guideStep1);

		var guideStep2 = new PharmacyNeedGuideStep2(this);
		guideStep2.ZoneID = 301101;
		guideStep2.DialogueID = "1199911";
		guideStep2.HollowRectPath = "BtnBuild";
		guideStep2.ArrowStyle = 4;
		_guideSteps.Add(guideStep2);

		// The variables named guideStep4 and guideStep5 hold the third and fourth steps.
		var guideStep4 = new PharmacyNeedGuideStep3(this);
		guideStep4.ZoneID = 301101;
		guideStep4.DialogueID = "1199961";
		_guideSteps.Add(guideStep4);

		var guideStep5 = new PharmacyNeedGuideStep4(this);
		guideStep5.ZoneID = 301101;
		guideStep5.DialogueID = "1199962";
		guideStep5.HollowRectPath = "BtnLevelUp";
		guideStep5.ArrowStyle = 4;
		_guideSteps.Add(guideStep5);

	}

    public override bool IsPrepare()
    {

		return true;
	}

    public override bool CanCompleteDirectly()
    {
		if (GameSystemLocator.PlayerSystem.CurMapID != MapID)
		{
			return true;
		}
		var zone=GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
		if(zone==null)
        {
			// A missing zone logs an error and counts as complete, so no step runs against it.
			Log.Error($"在药房的引导中，找不到指定区域{ZoneID}");
			return true;
        }
		// Once building has started or the zone is unlocked, the guide has nothing left to show.
		if (zone.IsUnlocked() || zone.IsInBuilding())
        {
			return true;
        }
		return false;
    }
}
