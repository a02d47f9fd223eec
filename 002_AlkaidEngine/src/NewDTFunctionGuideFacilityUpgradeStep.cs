/*
 * Facility upgrade step of the new triage guide. It opens the upgrade view for ZoneID and
 * FacilityID and points a function guide, always with arrow style 4, at a path or at the
 * facility's widget. It reports itself skippable when the facility is missing or already at level
 * 2 or above, or when the zone's Exp has reached MaxExp.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;

public class NewDTFunctionGuideFacilityUpgradeStep : GuideStep
{
    public int ZoneID;
    public string DialogueID;
    public int StepID;
    public int FacilityID = -1;
    public string HollowRectPath = string.Empty;
    public int ArrowStyle = 1;

    public NewDTFunctionGuideFacilityUpgradeStep(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }
    public override bool CanSkip()
    {
        if (SkipCauseByFacility()) return true;

        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        // Example: Exp 100 with MaxExp 100 gives true, so a full zone reports skippable even while
        // the facility is still level 1.
        if (zone.Exp >= zone.MaxExp) return true;


        return false;
    }

    bool SkipCauseByFacility()
    {
        // FacilityID -1 disables the facility test, leaving only the zone Exp test.
        if (FacilityID == -1) return false;
        var facility = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(FacilityID);
        if (facility == null)
        {
            return true;
        }
        // Level 2 or above counts as done. Example: step2 is shown while facility 10110101 is at
        // level 1 and becomes skippable at level 2.
        if (facility.Level >= 2)
        {
            return true;
        }
        return false;
    }

    public override void OnEnter()
    {
        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        var facility = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(FacilityID);
        // Unlike GPCFuncGuideStep, this step always calls ShowUI instead of reusing an open view.
        ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone, facility);
        var view = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        var target = null as UnityEngine.Transform;
        if (HollowRectPath == string.Empty)
        {
            target = view.GetFacilityWidgetByFacilityId(FacilityID).rectTransform;
        }
        else
        {
            target = view.rectTransform.Find(HollowRectPath);
        }
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), target, 4, 0);
    }
    public override void OnExit()
    {

    }
}
