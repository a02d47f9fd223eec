/*
 * Points a function guide at HollowPath inside CycleEventDetailView. The step only fetches that
 * view and never opens it, so the view must already be open when the step starts. On exit it
 * corrects the camera position.
 */
using AlkaidEngine;

public class GovernmentSubsidyGuideStep2 : GuideStep
{
    public string DialogueID;
    public string HollowPath;
    public int ArrowStyle = 1;
    public GovernmentSubsidyGuideStep2(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        var view = ModuleLocator.UI.GetView<CycleEventDetailView>();
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), view.rectTransform.Find(HollowPath), ArrowStyle, 0);
    }

    public override void OnExit()
    {
        GameSystemLocator.CameraSystem.CorrectCameraPosition(true);
    }
}
