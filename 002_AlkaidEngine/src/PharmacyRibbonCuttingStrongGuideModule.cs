/*
 * Two-step ribbon-cutting guide for zone 301101. It is ready only when that zone exists and is
 * pending ribbon cutting. It completes directly once the player's map ID is above 1 or the zone
 * has left that state.
 */
using AlkaidEngine;

public class PharmacyRibbonCuttingStrongGuideModule : StrongGuideModule
{
	public PharmacyRibbonCuttingStrongGuideModule()
	{
		ModuleType = GuideModuleType.RoomRibbonCutting;

		var guideStep1 = new PharmacyRibbonCuttingGuideStep(this);
		guideStep1.ZoneID = 301101;
		guideStep1.DialogueID = "1199985";
		_guideSteps.Add(guideStep1);

		var guideStep2 = new PharmacyRibbonCuttingLastGuideStep(this);
		_guideSteps.Add(guideStep2);
	}

    public override bool IsPrepare()
    {
		var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(301101);
		// An unknown zone keeps the guide from starting.
		if (zone == null)
		{
			return false;
		}
		if (zone.ZoneState == ZoneState.E_PendingRibbonCutting)
		{
			return true;
		}
		return false;
    }

    public override bool CanCompleteDirectly()
    {
		if (GameSystemLocator.PlayerSystem.CurMapID > 1)
		{
			return true;
		}
		if (GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(301101).ZoneState != ZoneState.E_PendingRibbonCutting)
		{
			return true;
		}
		return false;
    }
}
