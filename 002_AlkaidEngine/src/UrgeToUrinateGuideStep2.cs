/*
 * Second urge-to-urinate step: it pans to the build marker of the configured zone, shows dialogue
 * after an unscaled 0.2 s wait, and on exit resumes game time and opens the build view for that
 * zone.
 */
using System;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

public class UrgeToUrinateGuideStep2 : GuideStep
{
    public int ZoneID;
    public string DialogueID;
    public UrgeToUrinateGuideStep2(StrongGuideModule ownerModule)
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
        // Restores the time scale that UrgeToUrinateGuideStep1 set to 0.
        Time.timeScale = 1f;
        Zone zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        // The zone is fetched again here rather than kept from ExecuteGuide.
        ModuleLocator.UI.ShowUI<BuildZoneView>(zone);
    }

    async UniTaskVoid ExecuteGuide()
    {
        Zone zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        GameSystemLocator.CameraSystem.MoveCamera(zone.BuildableMaker.transform.position, false, 0.2f);
        await UniTask.WaitForSeconds(0.2f, true, PlayerLoopTiming.Update);
        GuideUIStyle uiStyle = new GuideUIStyle();
        uiStyle.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
        ModuleLocator.UI.ShowUI<GuideDialogueView>(uiStyle);
    }
}
