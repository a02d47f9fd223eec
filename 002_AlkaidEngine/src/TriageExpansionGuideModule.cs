/*
 * Builds the triage expansion guide for zone 401101. It starts with a dialogue that frames the
 * zone, then steps in the zone's FacilityUpgradeView that point at facility 40110102, at controls
 * found by path, or at staff index 1's widget. Two steps in the candidates view follow, then a
 * last step for the zone. Facility steps become skippable once that facility is built, and staff
 * steps once staff index 1 is recruited. The module is ready after the CuredMissionGuide guide is
 * completed, and it completes directly once the zone has two or more recruited staff.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;

public class TriageExpansionGuideModule : StrongGuideModule
{
    public TriageExpansionGuideModule()
    {
        ModuleType          = GuideModuleType.TriageExpansion;

        TriageExpansionGuideStep1 step1        = new TriageExpansionGuideStep1(this);
        step1.ZoneID                        = 401101;
        step1.DialogueID                    = "1199964";
        _guideSteps.Add(step1);

        // With no HollowRectPath and a FacilityID set, this step targets the facility's widget in
        // the upgrade view.
        TriageExpansionGuideStep step3                 = new TriageExpansionGuideStep(this);
        step3.ZoneID                                    = 401101;
        step3.FacilityID                                = 40110102;
        step3.DialogueID                                = "1199965";
        step3.StepID                                    = 3;
        step3.ArrowStyle                                = 3;
        _guideSteps.Add(step3);

        TriageExpansionGuideStep step4                 = new TriageExpansionGuideStep(this);
        step4.ZoneID                                    = 401101;
        step4.FacilityID                                = 40110102;
        step4.HollowRectPath                            = "FacilityViewCanvas/UpgradeDesc/BtnLevelUp";
        step4.DialogueID                                = "1199966";
        step4.StepID                                    = 4;
        step4.ArrowStyle                                = 4;
        _guideSteps.Add(step4);

        TriageExpansionGuideStep step7                 = new TriageExpansionGuideStep(this);
        step7.ZoneID                                    = 401101;
        step7.StaffIndex                                = 1;
        step7.HollowRectPath                            = "ToggleGroup/m_staffToggle/Background";
        step7.DialogueID                                = "1199967";
        step7.StepID                                    = 7;
        step7.ArrowStyle                                = 2;
        _guideSteps.Add(step7);

        TriageExpansionGuideStep step8                 = new TriageExpansionGuideStep(this);
        step8.ZoneID                                    = 401101;
        step8.StaffIndex                                = 1;
        step8.DialogueID                                = "1199968";
        step8.StepID                                    = 8;
        step8.ArrowStyle                                = 4;
        // With no path and FacilityID left at -1, ExecuteGuide targets the staff widget for
        // StaffIndex 1.
        _guideSteps.Add(step8);

        TriageExpansionGuideStep step9                 = new TriageExpansionGuideStep(this);
        step9.ZoneID                                    = 401101;
        step9.StaffIndex                                = 1;
        step9.HollowRectPath                            = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
        step9.DialogueID                                = "1199969";
        step9.StepID                                    = 8;
        step9.ArrowStyle                                = 4;
        _guideSteps.Add(step9);

        // The two recruit steps run in the candidates view and share one skip rule: once staff
        // index 1 is recruited, both are skippable.
        TriageExpansionRecruitGuideStep1 step10                 = new TriageExpansionRecruitGuideStep1(this);
        step10.ZoneID                                    = 401101;
        step10.StaffIndex                                = 1;
        step10.HollowRectPath                            = "img_PopupBg/StaffContent/m_btnRefresh";
        step10.DialogueID                                = "1199937";
        step10.ArrowStyle                                = 2;
        _guideSteps.Add(step10);

        TriageExpansionRecruitGuideStep1 step11                 = new TriageExpansionRecruitGuideStep1(this);
        step11.ZoneID                                    = 401101;
        step11.StaffIndex                                = 1;
        step11.HollowRectPath                            = "img_PopupBg/StaffContent/Content/m_StaffInfo_1/m_btnHire";
        step11.DialogueID                                = "1199970";
        step11.ArrowStyle                                = 2;
        _guideSteps.Add(step11);

        TriageExpansionLastGuideStep step12                 = new TriageExpansionLastGuideStep(this);
        step12.ZoneID                                    = 401101;
        _guideSteps.Add(step12);
    }

    public override bool IsPrepare()
    {
        if(GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.CuredMissionGuide))
        {
            return true;
        }
        
        return false;
    }

    public override bool CanCompleteDirectly()
    {
        // For example, one recruited staff member returns false and the guide runs, while two
        // complete it directly.
        if(GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(401101).GetRecruitedStaffCount() >= 2)
        {
            return true;
        }

        return false;
    }
}

public class TriageExpansionGuideStep1  : GuideStep
{
    public int ZoneID;

    public string DialogueID;

    public TriageExpansionGuideStep1(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        ExecuteGuide().Forget();
    }

    public override void OnExit()
    {
    }

    /// <summary>
    /// Pauses with timeScale 0 before moving the camera, so the wait passes true to count unscaled
    /// time. The other views close only after the wait.
    /// </summary>
    async UniTaskVoid ExecuteGuide()
    {
        Time.timeScale = 0;

        Zone instigatorZone         = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        GameSystemLocator.CameraSystem.StopFollowActor();
        GameSystemLocator.CameraSystem.MoveCamera(instigatorZone.BuildableMaker.transform.position, false, 0.2f);
        
        await UniTask.WaitForSeconds(0.2f, true);

        ModuleLocator.UI.CloseAllWithOut<GameMainView>();

        GuideUIStyle uiStyle        = new GuideUIStyle();
        uiStyle.DialogContent       = ModuleLocator.Localization.GetString(DialogueID);
        ModuleLocator.UI.ShowUI<GuideDialogueView>(uiStyle);
    }
}

public class TriageExpansionGuideStep    : GuideStep
{
    public int ZoneID;

    public string DialogueID;

    public int StepID;

    public int FacilityID          = -1;

    public int StaffIndex          = -1;

    public string HollowRectPath   = string.Empty;

    public int ArrowStyle          = 1;

    public TriageExpansionGuideStep(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    /// <summary>
    /// The facility check runs first. A step with only StaffIndex set reaches the staff check, and
    /// a step with neither field set is never skippable.
    /// </summary>
    public override bool CanSkip()
    {
        if(SkipCauseByFacility())
        {
            return true;
        }

        if(SkipCauseByStaff())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the facility is built, and also when it cannot be found. In the second
    /// case it first logs an error with the ID, so a missing facility counts as skippable.
    /// </summary>
    bool SkipCauseByFacility()
    {
        if(FacilityID == -1)
        {
            return false;
        }

        Facility facility           = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(FacilityID);
        if(facility == null)
        {
            Log.Error($"在分诊台的引导中，找不到指定设施{FacilityID}");
            return true;
        }

        if(facility.HasBuilt())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Skips once the staff member at StaffIndex in ZoneID is recruited; a StaffIndex of -1
    /// disables the check.
    /// </summary>
    bool SkipCauseByStaff()
    {
        if(StaffIndex == -1)
        {
            return false;
        }

        if(GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(StaffIndex).IsRecruited)
        {
            return true;
        }

        return false;
    }

    public override void OnEnter()
    {
        // Logs the StepID, then builds the target synchronously.
        Log.Info($"进入GPC引导第{StepID}步");
        ExecuteGuide();
    }

    public override void OnExit()
    {
    }

    void ExecuteGuide()
    {
        Zone zone           = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        // The facility is used only when the view has to be opened below.
        Facility facility   = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(FacilityID);

        // Reuses an open upgrade view, or opens it with the zone and facility and fetches it
        // again.
        FacilityUpgradeView view        = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        if(view == null)
        {
            ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone, facility);
            view        = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        }

        // Target choice: a non-empty HollowRectPath is looked up under the view. Otherwise the
        // facility widget is used when FacilityID is set, and the staff widget for StaffIndex when
        // it is not. For example, step3 (no path, FacilityID 40110102) gets the facility widget,
        // and step7 gets the toggle path.
        Transform target        = null;

        if(HollowRectPath == string.Empty)
        {
            if(FacilityID != -1)
            {
                target              = view.GetFacilityWidgetByFacilityId(FacilityID).rectTransform;
            }
            else
            {
                target              = view.GetStaffWidgetByStaffIndex(StaffIndex).rectTransform;
            }
        }
        else
        {
            target      = view.rectTransform.Find(HollowRectPath);
        }

        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), target, 4, 0);
    }
}

/// <summary>
/// Points at a control in the candidates view for the staff member at StaffIndex in ZoneID, opening
/// that view with the staff member when it is not already open. CanSkip is true once that staff
/// member is recruited.
/// </summary>
public class TriageExpansionRecruitGuideStep1    : GuideStep
{
    public int ZoneID;

    public string DialogueID;

    public int StaffIndex               = -1;

    public string HollowRectPath        = string.Empty;

    public int ArrowStyle               = 2;

    public TriageExpansionRecruitGuideStep1(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        if(SkipCauseByStaff())
        {
            return true;
        }

        return false;
    }

    bool SkipCauseByStaff()
    {
        if(StaffIndex == -1)
        {
            return false;
        }

        if(GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(StaffIndex).IsRecruited)
        {
            return true;
        }

        return false;
    }
    
    public override void OnEnter()
    {
        // The staff member is read before the view check because it is the argument used to open
        // CandidatesView.
        Staff staff                 = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(StaffIndex);
        
        UIView view                 = ModuleLocator.UI.GetView<CandidatesView>();
        if(view == null)
        {
            ModuleLocator.UI.ShowUI<CandidatesView>(staff);
            view                    = ModuleLocator.UI.GetView<CandidatesView>();
        }

        // HollowRectPath is resolved under the candidates view, and the two recruit steps differ
        // only in this path and their dialogue.
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), view.rectTransform.Find(HollowRectPath), ArrowStyle, 0);
    }

    public override void OnExit()
    {

    }
}
