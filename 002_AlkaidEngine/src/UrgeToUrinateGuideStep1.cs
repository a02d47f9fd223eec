/*
 * First step of the urge-to-urinate guide: it freezes game time, closes other views, pans the
 * camera to the actor stored in GuideSystem.GuideInstigator, and shows the dialogue after 0.2 s.
 * Its empty OnExit leaves time frozen until the next step exits.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class UrgeToUrinateGuideStep1 : GuideStep
{
    public string DialogueID = string.Empty;
    public UrgeToUrinateGuideStep1(StrongGuideModule ownerModule)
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

    public override void OnExit()
    {

    }

    async UniTaskVoid ExecuteGuide()
    {
        // The wait below ignores time scale, so it still finishes while the game is paused.
        Time.timeScale = 0f;
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        Actor instigator = GameSystemLocator.GuideSystem.GuideInstigator;
        // Assumes OnUrgeToUrinate has stored the actor before the guide started.
        GameSystemLocator.CameraSystem.MoveCamera(instigator.RootTransform.position, false, 0.2f);
        await UniTask.WaitForSeconds(0.2f, true, PlayerLoopTiming.Update);
        GuideUIStyle uiStyle = new GuideUIStyle();
        uiStyle.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
        ModuleLocator.UI.ShowUI<GuideDialogueView>(uiStyle);
    }
}
