/*
 * Pauses the game, closes the other views and pans the camera to the guide instigator. After the
 * 0.2 s pan it shows a full guide dialogue without a finger pointer. The owning module sets
 * DialogueID.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;

public class DoctorTriedGuideStep1 : GuideStep
{
    public string DialogueID;
    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        ExecuteEnter().Forget();
    }

    public override void OnExit()
    {
    }


    async UniTaskVoid ExecuteEnter()
    {
        Time.timeScale = 0.0f;
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        var doctor = GameSystemLocator.GuideSystem.GuideInstigator;
        GameSystemLocator.CameraSystem.MoveCamera(doctor.RootTransform.position, false, 0.2f);
        // The true flag makes the wait count unscaled time. With timeScale at 0, a scaled wait
        // would never finish.
        await UniTask.WaitForSeconds(0.2f, true);

        GuideUIStyle style = new GuideUIStyle();
        style.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
        style.NeedFinger = false;
        ModuleLocator.UI.ShowUI<GuideDialogueView>(style);


    }
}
