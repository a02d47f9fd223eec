/*
 * Pans to staff slot 0 of zone 401101 and plays dialogue group 2 as a bubble whose end callback
 * completes the step. On exit it shows the main view and, two frames later, tries to start the
 * opening story guide. Unlike the two earlier introduction steps, it has no skip condition.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using System;

public class IntroductionStep3 : GuideStep
{
    public IntroductionStep3(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }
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
        ExecuteExit().Forget();
    }

    async UniTaskVoid ExecuteEnter()
    {

        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(401101);
        var staff = zone.GetStaffByIndex(0);
        // One value drives both the pan duration and the wait, so the bubble opens as the pan
        // ends. Changing only one of the two calls would put them out of step.
        var delayTime = 0.5f; 
        GameSystemLocator.CameraSystem.MoveCamera(staff.RootTransform.position, false, delayTime);
        await UniTask.WaitForSeconds(delayTime);

        var dialogGroup = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueGroupTable.Get(2);
        Action endTask = () => { GameSystemLocator.GuideSystem.CompleteCurGuideStep(); return; };
        ModuleLocator.UI.ShowUI<InteractBubbleView>(dialogGroup, staff.DialogSocket, endTask);
    }

    async UniTaskVoid ExecuteExit()
    {
        ModuleLocator.UI.ShowUI<GameMainView>();
        // The two-frame wait gives the main view time to appear before the opening story guide is
        // requested.
        await UniTask.DelayFrame(2);
        GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.OpeningStory);
        return;
    }

}
