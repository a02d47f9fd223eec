/*
 * Final guide step shared by the modules. On entry it waits one frame, then completes itself and
 * corrects the camera; on exit it sets Time.timeScale back to 1.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;

public class GuideCommonLastStep : GuideStep
{
    public GuideCommonLastStep(StrongGuideModule ownerModule) : base()
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        ExecuteExitTask().Forget();
    }

    public override void OnExit()
    {
        UnityEngine.Time.timeScale = 1;
    }

    private async UniTaskVoid ExecuteExitTask()
    {
        // Completion is deferred by one frame instead of happening inside OnEnter.
        await UniTask.NextFrame();
        GameSystemLocator.GuideSystem.CompleteCurGuideStep();
        GameSystemLocator.CameraSystem.CorrectCameraPosition(true);
    }
}
