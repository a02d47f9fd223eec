/*
 * Moves the camera to a fixed landmark, waits one second, then closes the other views and opens
 * the hospital naming view. It uses the same hospital-name skip test as IntroductionStep1, so both
 * report skippable once a name exists.
 */
using UnityEngine;
using AlkaidEngine;
using Cysharp.Threading.Tasks;

public class IntroductionStep2 : GuideStep
{
    /// <summary>
    /// The world position the camera pans to. Nothing in this class changes it.
    /// </summary>
    private Vector3 LandMarkPosition = new Vector3(16.3f, 0.11f, 16.2f);

    public IntroductionStep2(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        if (string.IsNullOrEmpty(GameSystemLocator.PlayerSystem.HospitalName))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 由于这里对相机位置的变动可能会慢一拍，因此把相机的变动实现放到了GuideStep的具体实现里
    /// </summary>
    public override void OnEnter()
    {
        Log.Info("剧情引导第二步开始");
        ExecuteGuide().Forget();
    }

    public override void OnExit()
    {
    }

    async UniTaskVoid ExecuteGuide()
    {
        GameSystemLocator.CameraSystem.MoveCamera(LandMarkPosition, false, 0.2f);
        // The 1000 ms wait is longer than the 0.2 s pan, so the naming view appears after the
        // camera has settled.
        await UniTask.Delay(1000);

        ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        ModuleLocator.UI.ShowUI<HospitalNameView>();
    }
}
