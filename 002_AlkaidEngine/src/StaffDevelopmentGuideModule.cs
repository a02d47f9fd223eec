/*
 * Sets up a guide that IsPrepare always reports as ready. The first step closes other views and
 * points at the guide system's UIInstigator, and the second points at the control at HollowPath
 * inside the open CycleSkillTrainView. GuideCommonLastStep is appended after them. Neither custom
 * step can be skipped, and both show the non-full-screen guide dialogue with localized text.
 */
using AlkaidEngine;
using GameConfig;
using UnityEngine;

public class StaffDevelopmentStrongGuide : StrongGuideModule
{
    public StaffDevelopmentStrongGuide()
    {
        ModuleType          = GuideModuleType.StaffDevelopment;

        StaffDevelopmentGuideStep1 step1    = new StaffDevelopmentGuideStep1(this);
        step1.DialogueID                    = "1199943";
        _guideSteps.Add(step1);

        StaffDevelopmentGuideStep2 step2    = new StaffDevelopmentGuideStep2(this);
        step2.DialogueID                    = "1199944";
        step2.HollowPath                    = "PanelCanvasGroup/m_btnADClaim";
        _guideSteps.Add(step2);

        GuideCommonLastStep lastStep = new GuideCommonLastStep(this);
        _guideSteps.Add(lastStep);
    }

    public override bool IsPrepare()
    {
        return true;
    }
}

public class StaffDevelopmentGuideStep1 : GuideStep
{
    public string DialogueID;

    public StaffDevelopmentGuideStep1(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }
    
    public override void OnEnter()
    {
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();

        GuideUIStyle uiStyle        = new GuideUIStyle();
        uiStyle.DialogContent       = ModuleLocator.Localization.GetString(DialogueID);
        // The dialogue anchors to the UI object stored as the guide system's UIInstigator, not to
        // a path under a view.
        uiStyle.TargetTransform     = GameSystemLocator.GuideSystem.UIInstigator.transform;

        ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(uiStyle);
    }

    public override void OnExit()
    {

    }
}

public class StaffDevelopmentGuideStep2 : GuideStep
{
    public string DialogueID;

    public string HollowPath;

    public int ArrowStyle = 1;

    public StaffDevelopmentGuideStep2(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }
    
    public override void OnEnter()
    {
        // GetView only looks the view up and does not open it, so CycleSkillTrainView must already
        // be shown when this step starts, or the Find below has no view to search.
        CycleSkillTrainView view        = ModuleLocator.UI.GetView<CycleSkillTrainView>();

        GuideUIStyle uiStyle        = new GuideUIStyle();
        uiStyle.DialogContent       = ModuleLocator.Localization.GetString(DialogueID);
        uiStyle.TargetTransform     = view.rectTransform.Find(HollowPath);

        ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(uiStyle);
    }

    public override void OnExit()
    {

    }
}
