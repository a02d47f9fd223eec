/*
 * Builds the staff training guide for zone 101101. It starts with a dialogue that frames the zone,
 * then a step on the staff toggle, then eight identical steps on the training button of the zone's
 * staff index 0, then a step on the promote button, and finally GuideCommonLastStep. Training
 * steps become skippable once that staff member has trained 10 times, and the promote step once
 * the member is above level 1. The module is ready when the StaffTraining feature is unlocked.
 * CanCompleteDirectly can finish it early from a save flag, the current map or a staff level.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;

public class StaffTrainingStrongGuideModule : StrongGuideModule
{
    public StaffTrainingStrongGuideModule()
    {
        ModuleType          = GuideModuleType.StaffTraining;

        // The dialogue step's field defaults already hold these values; the module assigns them
        // again here.
        StaffTrainingDialogueGuideStep1 step1        = new StaffTrainingDialogueGuideStep1(this);
        step1.ZoneId                                    = 101101;
        step1.DialogueID                                = "1199945";
        _guideSteps.Add(step1);

        // Step2 points at the staff toggle with arrow style 4 and its own dialogue, while the
        // training steps that follow share one path, one dialogue and one style.
        StaffTrainingGuideStep step2                 = new StaffTrainingGuideStep(this);
        step2.ZoneID                                    = 101101;
        step2.StaffIndex                                = 0;
        step2.HollowRectPath                            = "ToggleGroup/m_staffToggle/Background";
        step2.DialogueID                                = "1199946";
        step2.ArrowStyle                                = 4;
        _guideSteps.Add(step2);

        // Steps 3 to 10 are the same step added eight times, and each copy checks TrainingTimes in
        // CanSkip. For example, with TrainingTimes at 9 every copy returns false, and at 10 every
        // copy returns true.
        StaffTrainingGuideStep step3                 = new StaffTrainingGuideStep(this);
        step3.ZoneID                                    = 101101;
        step3.StaffIndex                                = 0;
        step3.HollowRectPath                            = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
        step3.DialogueID                                = "1199947";
        step3.ArrowStyle                                = 2;
        _guideSteps.Add(step3);

        StaffTrainingGuideStep step4                 = new StaffTrainingGuideStep(this);
        step4.ZoneID                                    = 101101;
        step4.StaffIndex                                = 0;
        step4.HollowRectPath                            = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
        step4.DialogueID                                = "1199947";
        step4.ArrowStyle                                = 2;
        _guideSteps.Add(step4);

        StaffTrainingGuideStep step5                 = new StaffTrainingGuideStep(this);
        step5.ZoneID                                    = 101101;
        step5.StaffIndex                                = 0;
        step5.HollowRectPath                            = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
        step5.DialogueID                                = "1199947";
        step5.ArrowStyle                                = 2;
        _guideSteps.Add(step5);

        StaffTrainingGuideStep step6                 = new StaffTrainingGuideStep(this);
        step6.ZoneID                                    = 101101;
        step6.StaffIndex                                = 0;
        step6.HollowRectPath                            = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
        step6.DialogueID                                = "1199947";
        step6.ArrowStyle                                = 2;
        _guideSteps.Add(step6);

        StaffTrainingGuideStep step7                 = new StaffTrainingGuideStep(this);
        step7.ZoneID                                    = 101101;
        step7.StaffIndex                                = 0;
        step7.HollowRectPath                            = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
        step7.DialogueID                                = "1199947";
        step7.ArrowStyle                                = 2;
        _guideSteps.Add(step7);

        StaffTrainingGuideStep step8                 = new StaffTrainingGuideStep(this);
        step8.ZoneID                                    = 101101;
        step8.StaffIndex                                = 0;
        step8.HollowRectPath                            = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
        step8.DialogueID                                = "1199947";
        step8.ArrowStyle                                = 2;
        _guideSteps.Add(step8);

        StaffTrainingGuideStep step9                 = new StaffTrainingGuideStep(this);
        step9.ZoneID                                    = 101101;
        step9.StaffIndex                                = 0;
        step9.HollowRectPath                            = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
        step9.DialogueID                                = "1199947";
        step9.ArrowStyle                                = 2;
        _guideSteps.Add(step9);

        StaffTrainingGuideStep step10                 = new StaffTrainingGuideStep(this);
        step10.ZoneID                                    = 101101;
        step10.StaffIndex                                = 0;
        step10.HollowRectPath                            = "StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate";
        step10.DialogueID                                = "1199947";
        step10.ArrowStyle                                = 2;
        _guideSteps.Add(step10);

        // The promote step targets a different button and decides its skip from staff level
        // instead of training count.
        StaffPromoteGuideStep step11                 = new StaffPromoteGuideStep(this);
        step11.ZoneID                                    = 101101;
        step11.StaffIndex                                = 0;
        step11.HollowRectPath                            = "StaffViewCanvas/StaffDesc/BtnPromote";
        step11.DialogueID                                = "1199976";
        step11.ArrowStyle                                = 2;
        _guideSteps.Add(step11);

        GuideCommonLastStep lastStep                     = new GuideCommonLastStep(this);
        _guideSteps.Add(lastStep);
    }

    public override bool IsPrepare()
    {
        return GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.StaffTraining);
    }

    /// <summary>
    /// Any one of three checks finishes the module directly: the StaffTrained save mask is set, the
    /// player is on a map other than 1, or staff index 0 of zone 401101 is above level 1. Otherwise
    /// it returns false.
    /// </summary>
    public override bool CanCompleteDirectly()
    {
        if (GameSystemLocator.SaveDataSystem.CheckEventMask(EventMask.StaffTrained))
        {
            return true;
        }

        if (GameSystemLocator.PlayerSystem.CurMapID != 1)
        {
            return true;
        }

        // The zone and its staff at index 0 must exist for this chained lookup to return a level.
        if (GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(401101).GetStaffByIndex(0).Level > 1)
        {
            return true;
        }

        return false;
    }
}

public class StaffTrainingDialogueGuideStep1  : GuideStep
{
    /// <summary>
    /// These defaults match the values the module assigns.
    /// </summary>
    public int ZoneId                               = 101101;

    public string DialogueID                        = "1199945";

    public StaffTrainingDialogueGuideStep1(StrongGuideModule ownerModule)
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
        // Closes the full-screen dialogue that ExecuteGuide opened.
        ModuleLocator.UI.CloseView<GuideDialogueView>();
    }

    /// <summary>
    /// Runs fire-and-forget from OnEnter. It clears other views, moves the camera to the zone's
    /// BuildableMaker, waits 0.2 seconds (the same value passed to MoveCamera) and then shows the
    /// dialogue. This step does not change timeScale, and its wait does not pass the unscaled flag.
    /// </summary>
    async UniTaskVoid ExecuteGuide()
    {
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();

        Zone instigatorZone         = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneId);
        GameSystemLocator.CameraSystem.MoveCamera(instigatorZone.BuildableMaker.transform.position, false, 0.2f);
        
        await UniTask.WaitForSeconds(0.2f);
        
        GuideUIStyle uiStyle        = new GuideUIStyle();
        uiStyle.DialogContent       = ModuleLocator.Localization.GetString(DialogueID);
        ModuleLocator.UI.ShowUI<GuideDialogueView>(uiStyle);
    }
}

public class StaffTrainingGuideStep    : GuideStep
{
    public int ZoneID;

    public string DialogueID;

    /// <summary>
    /// A StaffIndex of -1 means no staff member is tied to the step, which turns the skip check
    /// off.
    /// </summary>
    public int StaffIndex               = -1;

    public string HollowRectPath        = string.Empty;

    public int ArrowStyle               = 1;

    public StaffTrainingGuideStep(StrongGuideModule ownerModule)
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

    /// <summary>
    /// Returns true once the staff member at StaffIndex in ZoneID has trained 10 or more times. For
    /// example, 9 keeps the step and 10 skips it.
    /// </summary>
    bool SkipCauseByStaff()
    {
        if(StaffIndex == -1)
        {
            return false;
        }

        if(GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(StaffIndex).TrainingTimes >= 10)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Reuses an open FacilityUpgradeView if there is one. Otherwise it opens the view for the zone
    /// and fetches it again, so the path is resolved inside a view that exists. The found target
    /// goes to GuideFunctionView together with the localized text and ArrowStyle.
    /// </summary>
    public override void OnEnter()
    {
        Zone zone           = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);

        FacilityUpgradeView facilityView        = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        if(facilityView == null)
        {
            ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone);
            facilityView                        = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        }
        // Transform.Find returns null when nothing matches, so HollowRectPath must match the
        // view's child hierarchy.
        Transform target    = facilityView.rectTransform.Find(HollowRectPath);
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), target, ArrowStyle, 0);
    }

    public override void OnExit()
    {

    }
}

/// <summary>
/// Follows the same flow as StaffTrainingGuideStep, but its skip check uses staff level instead of
/// training count.
/// </summary>
public class StaffPromoteGuideStep    : GuideStep
{
    public int ZoneID;

    public string DialogueID;

    public int StaffIndex               = -1;

    public string HollowRectPath        = string.Empty;

    public int ArrowStyle               = 1;

    public StaffPromoteGuideStep(StrongGuideModule ownerModule)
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

    /// <summary>
    /// Skips once the staff member is above level 1. For example, level 1 keeps the step and level
    /// 2 skips it. A StaffIndex of -1 disables the check.
    /// </summary>
    bool SkipCauseByStaff()
    {
        if(StaffIndex == -1)
        {
            return false;
        }

        if(GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(StaffIndex).Level > 1)
        {
            return true;
        }

        return false;
    }
    
    public override void OnEnter()
    {
        // Opens the FacilityUpgradeView for this zone only when it is not already open, then
        // points at HollowRectPath inside it.
        Zone zone           = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);

        FacilityUpgradeView facilityView        = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        if(facilityView == null)
        {
            ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone);
            facilityView                        = ModuleLocator.UI.GetView<FacilityUpgradeView>();
        }
        Transform target    = facilityView.rectTransform.Find(HollowRectPath);
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), target, ArrowStyle, 0);
    }

    public override void OnExit()
    {

    }
}
