/*
 * Builds the tasks-and-districts guide for map 1. It pauses the game and points at the mission
 * button on the main view, then points twice at the claim button of the first main mission. An end
 * step restores game speed and resumes patient flow. The module becomes ready once mission 10001
 * has a state value above 0. It can complete directly when the player is past map 1 or the
 * neighborhood unlock level is at least 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Cysharp.Threading.Tasks;
using AlkaidEngine;
using GameConfig;

public class TasksAndDistrictsStrongGuideModule : StrongGuideModule
{
    public TasksAndDistrictsStrongGuideModule()
    {
        ModuleType          = GuideModuleType.TasksAndDistricts;
        // CanCompleteDirectly compares MapID against CurMapID.
        MapID               = 1;

        TasksAndDistrictsGuideStep1 step1       = new TasksAndDistrictsGuideStep1(this);
        step1.DialogueID                        = "1199921";
        step1.DialogueStyle                     = 1;
        _guideSteps.Add(step1);
        
        TasksAndDistrictsGuideStep2 step2       = new TasksAndDistrictsGuideStep2(this);
        step2.DialogueID                        = "1199922";
        step2.DialogueStyle                     = 1;
        _guideSteps.Add(step2);

        TasksAndDistrictsGuideStep3 step3       = new TasksAndDistrictsGuideStep3(this);
        step3.DialogueID                        = "1199923";
        _guideSteps.Add(step3);
        
        TasksAndDistrictsGuideEndStep endStep2  = new TasksAndDistrictsGuideEndStep(this);
        _guideSteps.Add(endStep2);
    }

    public override bool IsPrepare()
    {
        bool claimFlag          = GameSystemLocator.MissionSystem.GetMissionStateByID(10001).Value > 0;
        if(claimFlag)
        {
            // IsPrepare has a side effect: it clears the camera's follow target whenever it
            // returns true.
            GameSystemLocator.CameraSystem.FollowActor = null;
            return true;
        }

        return false;
    }

    public override bool CanCompleteDirectly()
    {
        // With MapID 1, a player on map 2 completes directly; on map 1, the unlock level decides.
        if(GameSystemLocator.PlayerSystem.CurMapID > MapID)
        {
            return true;
        }

        if(GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel >= 2)
        {
            return true;
        }

        return false;
    }
}

public class TasksAndDistrictsGuideStep1 : GuideStep
{
    public string DialogueID        = string.Empty;

    public int DialogueStyle        = 3;

    public TasksAndDistrictsGuideStep1(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        // The step is skippable when MainMissionView is already the top window, so a player who
        // has already opened the mission view moves on.
        if(ModuleLocator.UI.GetTopWindow() == "MainMissionView")
        {
            return true;
        }

        return false;
    }

    public override void OnEnter()
    {
        // Stops camera following, then pauses with timeScale 0. The dialogue points at the mission
        // button found by name under the main view.
        GameSystemLocator.CameraSystem.StopFollowActor();

        // Audio
        ModuleLocator.Audio.Play(AlkaidEngine.AudioType.Voice, "AU_Voice_Emma_Surprise");

        Time.timeScale = 0;

        ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        Transform target            = ModuleLocator.UI.GetView<GameMainView>().rectTransform.Find("m_btnMission");
        GuideUIStyle uiStyle    = new GuideUIStyle();
        uiStyle.DialogContent       = ModuleLocator.Localization.GetString(DialogueID);
        uiStyle.TargetTransform     = target;
        uiStyle.DialogueStyle       = DialogueStyle;
        ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(uiStyle);
    }

    public override void OnExit()
    {

    }
}

public class TasksAndDistrictsGuideStep2    : GuideStep
{
    public int DialogueStyle        = 0;

    public string DialogueID        = string.Empty;

    public TasksAndDistrictsGuideStep2(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        if(GameSystemLocator.MissionSystem.GetMissionStateByID(1).Claimed)
        {
            return true;
        }

        return false;
    }

    public override void OnEnter()
    {
        Time.timeScale = 0;

        // Expects MainMissionView to be open already. The path leads to the claim button of the
        // first main mission entry, and the arrow style is passed as 2.
        Transform claimBtn             = ModuleLocator.UI.GetView<MainMissionView>().rectTransform.Find("MissionContent/MainMission0/m_available/m_progressCount/m_btnClaim");

        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), claimBtn, 2, 0);
    }

    public override void OnExit()
    {

    }
}

public class TasksAndDistrictsGuideStep3 : GuideStep
{
    public string DialogueID        = "1199923";

    public TasksAndDistrictsGuideStep3(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        Time.timeScale = 0;

        // Uses the same target and arrow as Step2, with the DialogueID that the module sets.
        Transform claimBtn             = ModuleLocator.UI.GetView<MainMissionView>().rectTransform.Find("MissionContent/MainMission0/m_available/m_progressCount/m_btnClaim");

        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), claimBtn, 2, 0);
    }

    public override void OnExit()
    {

    }
}

public class TasksAndDistrictsGuideEndStep : GuideStep
{
    public string DialogueID        = string.Empty;

    public TasksAndDistrictsGuideEndStep(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        // Sets the speed back to 1 and completes the current step through the owner module first.
        // After that it clears the camera follow target and asks the patient spawn system to fill
        // and spawn patients.
        Time.timeScale = 1;

        _ownerModule.CompleteCurGuideStep();

        GameSystemLocator.CameraSystem.FollowActor = null;
        GameSystemLocator.PatientSpawnSystem.FillPatient();
        GameSystemLocator.PatientSpawnSystem.SpawnPatient();
    }

    public override void OnExit()
    {

    }
}
