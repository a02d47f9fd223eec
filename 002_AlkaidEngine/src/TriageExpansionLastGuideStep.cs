/*
 * Final step that exits as soon as it starts: after waiting one frame it asks GuideSystem to
 * advance, which runs OnExit. That closes the upgrade view, corrects the camera and restores
 * normal time scale.
 */
using System;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class TriageExpansionLastGuideStep : GuideStep
{
    public int ZoneID = 401101;

    public TriageExpansionLastGuideStep(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }


    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        ExitTask().Forget();
    }

    public override void OnExit()
    {
        ModuleLocator.UI.CloseView<FacilityUpgradeView>();
        GameSystemLocator.CameraSystem.CorrectCameraPosition(true);
        Time.timeScale = 1f;
    }

    async UniTaskVoid ExitTask()
    {
        await UniTask.NextFrame();
        GameSystemLocator.GuideSystem.CompleteCurGuideStep();
    }
}
