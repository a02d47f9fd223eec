/*
 * Pauses time, closes the other views, pans to the build marker of zone ZoneId and shows a full
 * dialogue after the pan. Time stays at 0 when this step ends; NewDTFunctionGuideCommonStep's exit
 * restores it.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class NewDTFunctionGuideStep1 : GuideStep
{
    public int ZoneId = 101101;
    public string DialogueID = "1199939";
    public NewDTFunctionGuideStep1(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }
    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        Time.timeScale = 0.0f;
        ExecuteGuide().Forget();
    }

    public override void OnExit()
    {
    }


    async UniTaskVoid ExecuteGuide()
    {

        ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneId);
        GameSystemLocator.CameraSystem.MoveCamera(zone.BuildableMaker.transform.position, false, 0.2f);
        // The true flag makes the wait count unscaled time, which it must because timeScale was
        // set to 0 just before.
        await UniTask.WaitForSeconds(0.2f,true);

        GuideUIStyle style = new GuideUIStyle();
        style.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
        ModuleLocator.UI.ShowUI<GuideDialogueView>(style);
    }
}
