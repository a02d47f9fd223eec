/*
 * Pans to the build marker of zone ZoneID and shows a dialogue once the 0.2 s pan ends. On exit it
 * resumes normal time, clears camera follow and opens the build view for the same zone, so the
 * dialogue leads straight into construction.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;

public class DoctorTriedGuideStep2 : GuideStep
{
    public int ZoneID = 403201;
    public string DialogueID;
    public int ArrowStyle = 1;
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
        // Undoes the pause that DoctorTriedGuideStep1 set on entry.
        Time.timeScale = 1.0f;
        GameSystemLocator.CameraSystem.FollowActor = null;
        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        ModuleLocator.UI.ShowUI<BuildZoneView>(zone);
    }
    async UniTaskVoid ExecuteGuide()
    {

        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        GameSystemLocator.CameraSystem.MoveCamera(zone.BuildableMaker.transform.position, false, 0.2f);

        // This wait ignores the time scale because time is still paused from the previous step.
        await UniTask.WaitForSeconds(0.2f, true);
        GuideUIStyle style = new GuideUIStyle();
        style.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
        ModuleLocator.UI.ShowUI<GuideDialogueView>(style);

    }
}
