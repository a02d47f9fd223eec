/*
 * Opens the GPC construction guide. It pans to the build marker of zone ZoneId and waits out the
 * 0.2 s pan, then closes the other views and shows the dialogue. All the work happens on entry;
 * exit does nothing.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;

public class GPCDialogueGuideStep1 : GuideStep
{
    public int ZoneId = 101101;
    public string DialogueID = "9200001";
    public GPCDialogueGuideStep1(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }
    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        Log.Info("进入GPC引导第一步");
        ExecuteGuide().Forget();
    }

    public override void OnExit()
    {
    }

    async UniTaskVoid ExecuteGuide()
    {
        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneId);
        GameSystemLocator.CameraSystem.MoveCamera(zone.BuildableMaker.transform.position, false, 0.2f);
        // This wait counts scaled time, so it ends only while the game is not paused.
        await UniTask.WaitForSeconds(0.2f);

        // Views are closed after the pan, so any open view stays visible while the camera moves.
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        GuideUIStyle style = new GuideUIStyle();
        style.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
        ModuleLocator.UI.ShowUI<GuideDialogueView>(style);

    }

}
