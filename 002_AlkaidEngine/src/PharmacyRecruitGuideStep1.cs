/*
 * Points a localized hint at a control in CandidatesView for one zone staff slot, opening the view
 * with that staff if it is not already shown. The step skips itself once that staff is recruited.
 */
using AlkaidEngine;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyRecruitGuideStep1 : GuideStep
{
	public int ZoneID;
	public string DialogueID;
	public int StaffIndex=-1;
	public string HollowRectPath=string.Empty;
	public int ArrowStyle = 2;
	public PharmacyRecruitGuideStep1(StrongGuideModule ownerModule) : base()
	{
		_ownerModule = ownerModule;
	}
	public override bool CanSkip()
	{
		
		if (SkipCauseByStaff())
		{
			return true;
		}

		return false;
	}

	bool SkipCauseByStaff()
	{
		// A value of -1 turns the recruited check off, so the step is never skipped.
		if (StaffIndex == -1)
			return false;
		var staff = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(StaffIndex);
		if (staff.IsRecruited)
			return true;
		return false;
	}

	public override void OnEnter()
    {
		// The staff is looked up with StaffIndex, so StaffIndex has to be a valid index here.
		var staff = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(StaffIndex);
		var ui = ModuleLocator.UI.GetView<CandidatesView>();

		// An open CandidatesView is reused; otherwise it is opened for this staff and fetched
		// again.
		if (ui == null)
		{
			ModuleLocator.UI.ShowUI<CandidatesView>(staff);
			ui = ModuleLocator.UI.GetView<CandidatesView>();
		}

		

		var targetT = ui.rectTransform.Find(HollowRectPath);

		ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), targetT,ArrowStyle,0);
		
	}
    public override void OnExit()
    {
    }
}
