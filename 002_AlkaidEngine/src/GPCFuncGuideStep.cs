/*
 * A configurable step of the GPC construction guide. It reuses or opens the facility upgrade view
 * for ZoneID and FacilityID, picks a highlight target (a facility widget or a path) and shows a
 * function guide there. It reports itself skippable once the configured facility is built or the
 * configured staff slot is recruited. Setting either id to -1 turns that check off, so each module
 * instance sets only the fields it needs.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;

public class GPCFuncGuideStep : GuideStep
{
    public int ZoneID;
    public string DialogueID;
    public int StepID;
    public int FacilityID = -1;
    public int StaffIndex = -1;
    /// <summary>
    /// An empty path means the facility's own widget is highlighted; otherwise the path is looked
    /// up under the view's rectTransform.
    /// </summary>
    public string HollowRectPath = string.Empty;
    public int ArrowStyle = 1;

    public GPCFuncGuideStep(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }
    public override bool CanSkip()
    {
        if (SkipCauseByFacility())
            return true;
        if (SkipCauseByStaff())
            return true;
        return false;
    }

    bool SkipCauseByFacility()
    {
        // FacilityID -1 disables this check, as in the staff-only steps.
        if (FacilityID == -1) return false;
        var facility = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(FacilityID);
        // A missing facility logs an error and still returns true, so the step is reported
        // skippable.
        if (facility == null)
        {
            Log.Error($"在全科诊室的第二步引导中，找不到指定设施{FacilityID}");
            return true;
        }
        if (facility.HasBuilt())
        {
            return true;
        }
        return false;
    }

    bool SkipCauseByStaff()
    {
        if (StaffIndex == -1) return false;
        // Example: step7 and step8 set StaffIndex 0 in zone 101101, so both report skippable as
        // soon as slot 0 is recruited.
        if (GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(StaffIndex).IsRecruited)
        {
            return true;
        }
        return false;
    }

    public override void OnEnter()
    {
        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        var facility = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(FacilityID);
        var view = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        // An upgrade view that is already open is reused, so consecutive steps keep the same
        // screen. Only when none is open is the view shown and then fetched again.
        if (view == null)
        {
            ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone, facility);
            view = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        }

        var target = null as UnityEngine.Transform;
        // Example: step3 sets no path, so the highlight goes to the widget of facility 10110104.
        // Step4 sets a path and points at the level-up button instead.
        if (HollowRectPath == string.Empty)
        {
            target = view.GetFacilityWidgetByFacilityId(FacilityID).rectTransform;
        }
        else
        {
            target = view.rectTransform.Find(HollowRectPath);
        }
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), target, ArrowStyle, 0);
    }
    public override void OnExit()
    {
    }
}
