/*
 * Pauses game time, closes the views other than GameMainView and shows a non-full-screen guide
 * dialogue pointed at a child of the main view. The step does all its work on entry and none on
 * exit, so time stays paused until CuredMissionGuideStep2 exits.
 */
using AlkaidEngine;
using UnityEngine;

public class CuredMissionGuideStep1 : GuideStep
{
    public string HollowPath;
    public string DialogueID = "1199986";
    public CuredMissionGuideStep1(StrongGuideModule module)
    {
        _ownerModule = module;
    }
    public override bool CanSkip()
    {
        return false;
    }
    public override void OnEnter()
    {
        // A timeScale of 0 freezes scaled time. CuredMissionGuideStep2 sets it back to 1 after a
        // one-frame delay on exit.
        Time.timeScale = 0.0f;
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();

        var target = ModuleLocator.UI.GetView<GameMainView>().rectTransform.Find(HollowPath);
        GuideUIStyle style = new GuideUIStyle();
        style.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
        style.TargetTransform = target;
        style.DialogueStyle = 4;
        style.IsAnywhereToNext = true;
        ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(style);

    }
    public override void OnExit()
    {
    }
}
