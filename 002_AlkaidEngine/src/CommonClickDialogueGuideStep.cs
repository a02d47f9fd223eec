/*
 * Reusable guide step that shows a non-full-screen dialogue pointing at a child of a given view,
 * opening that view first if needed. Fields set by the owning module choose the view, the child
 * path, the dialogue and its style. They also set an optional delay and an optional view to keep
 * open while all others close. When the step is marked as the last one, leaving it restores
 * Time.timeScale to 1.
 */
using System;
using UnityEngine;
using Cysharp.Threading.Tasks;
using AlkaidEngine;

public class CommonClickDialogueGuideStep : GuideStep
{
    public string DialogueID = string.Empty;

    public Type ViewType;

    public string HollowPath = string.Empty;

    public bool ClickAnyWhere;

    public bool IsLastStep;

    public int DialogueStyle = 1;

    public float DelaySeconds;

    public Type CloseWithOutType;

    public CommonClickDialogueGuideStep(StrongGuideModule ownerModule) : base()
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        ExecuteGuide().Forget();
    }

    public async UniTaskVoid ExecuteGuide()
    {
        // A zero delay skips the wait; any other delay runs on unscaled time, so it still ends
        // while the game is paused.
        if (!Mathf.Approximately(DelaySeconds, 0f))
            await UniTask.WaitForSeconds(DelaySeconds, ignoreTimeScale: true);

        Transform hollowTransform = null;
        if (ModuleLocator.UI.HasWindow(ViewType))
        {
            var view = ModuleLocator.UI.GetView(ViewType);
            hollowTransform = view.rectTransform.Find(HollowPath);
        }
        else
        {
            // The view is opened without user data, then fetched again to find the child at
            // HollowPath.
            ModuleLocator.UI.ShowUI(ViewType);

            var view = ModuleLocator.UI.GetView(ViewType);
            hollowTransform = view.rectTransform.Find(HollowPath);
        }

        if (CloseWithOutType != null)
        {
            var view = ModuleLocator.UI.GetView(CloseWithOutType);
            // All windows except the CloseWithOutType view are closed after the target has been
            // found.
            ModuleLocator.UI.CloseAllWithOut(view);
        }

        var guideUIStyle = new GuideUIStyle
        {
            DialogContent = ModuleLocator.Localization.GetString(DialogueID),
            TargetTransform = hollowTransform,
            IsAnywhereToNext = ClickAnyWhere,
            DialogueStyle = DialogueStyle,
        };

        ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(guideUIStyle);
    }

    public override void OnExit()
    {
        if (IsLastStep)
        {
            UnityEngine.Time.timeScale = 1f;
        }
    }
}
