/*
 * One configurable step that points a localized hint at an element of FacilityUpgradeView, opening
 * the view first if needed. It skips itself when its facility is already built or its staff is
 * already recruited. A value of -1 in FacilityID or StaffIndex turns that check off. An empty
 * HollowRectPath targets the facility widget itself.
 */
using AlkaidEngine;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyFunctionGuideStep : GuideStep
{
	public int ZoneID;
	public string DialogueID;
	public int StepID;
	public int FacilityID=-1;
	public int StaffIndex=-1;
	public string HollowRectPath=string.Empty;
	public int ArrowStyle=1;
	public PharmacyFunctionGuideStep(StrongGuideModule ownerModule) : base()
	{
		_ownerModule = ownerModule;
	}
	public override bool CanSkip()
	{

		if (SkipCauseByFacility())
        {
			return true;
        }

		if (SkipCauseByStaff())
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// A facility ID that cannot be found logs an error and skips the step.
	/// </summary>
	bool SkipCauseByFacility()
    {
		if (FacilityID == -1)
			return false;
		var facility = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(FacilityID);
		if (facility==null)
        {
			Log.Error($"在药房的引导中，找不到指定设施{FacilityID}");
			return true;
        }
		if (facility.HasBuilt())
			return true;
        return false;
		
	}
	bool SkipCauseByStaff()
    {
		if (StaffIndex == -1)
			return false;
		// The zone lookup result is used directly, so ZoneID must resolve to a zone.
		var staff = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(StaffIndex);
        if (staff.IsRecruited)
			return true;
		return false;
	}

    public override void OnEnter()
    {
		ExecuteGuide();
    }

    public override void OnExit()
    {
    }

    void ExecuteGuide()
	{
		var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
		// For staff-only steps FacilityID stays -1; the looked-up facility matters only when the
		// view has to be opened here.
		var facility = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(FacilityID);

		var ui = ModuleLocator.UI.GetView<FacilityUpgradeView>();

		// An already open view is reused, so consecutive steps act on the same view instance.
		if (ui==null)
        {
			ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone, facility);
			ui = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        }
		
		Transform targetT=null;

		// With no path given, the target is the facility's widget, so FacilityID must be set in
		// that case.
		if(HollowRectPath == string.Empty)
        {
			targetT = ui.GetFacilityWidgetByFacilityId(FacilityID).rectTransform;
        }
		else
        {

			targetT = ui.rectTransform.Find(HollowRectPath);
        }
		
		ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID),targetT,ArrowStyle,0);


	}

}
