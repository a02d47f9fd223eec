/*
 * Places the guide actor, then shows dialogue group 1 as a speech bubble over staff slot 0 of zone
 * 401101. The bubble's end callback completes the current guide step, so the step advances only
 * when the dialogue ends.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using System;

public class IntroductionStep1 : GuideStep
{
    int _dialogueGroup = 1;
    public IntroductionStep1(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        // Skippable only once a hospital name is set. A null or empty name keeps the step.
        if (string.IsNullOrEmpty(GameSystemLocator.PlayerSystem.HospitalName))
        {
            return false;
        }
        return true;
    }

    public override void OnEnter()
    {
        GuideActionTask.PlaceActorToSpecificPosition();

        // This callback is the only code here that completes the step, because OnExit is empty.
        Action endTask = () => { GameSystemLocator.GuideSystem.CompleteCurGuideStep(); return; };
        var staff = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(401101).GetStaffByIndex(0);
        var dialogGroup = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueGroupTable.Get(_dialogueGroup);
        ModuleLocator.UI.ShowUI<InteractBubbleView>(dialogGroup, staff.DialogSocket, endTask);
    }

    public override void OnExit()
    {

    }
}
