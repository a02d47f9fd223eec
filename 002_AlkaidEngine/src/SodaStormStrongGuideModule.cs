/*
 * Builds a three-step guide that pauses the game, moves the camera to the zone that set off the
 * guide, shows dialogue, and then points at a button in that zone's upgrade view. Step1 and Step4
 * both read that zone from the guide system's InstigatorZoneID. Step1 sets Time.timeScale to 0 and
 * Step3's OnExit sets it back to 1. The module is ready only when the Power feature is unlocked,
 * and none of its steps can be skipped.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;

public class SodaStormStrongGuideModule : StrongGuideModule
{
    public SodaStormStrongGuideModule()
    {
        ModuleType = GuideModuleType.SodaStorm;

        // Step1 opens a dialogue group by number, while the two steps after it take localized
        // string IDs.
        _guideSteps.Add(new SodaStormGuideStep1(this)
        {
            DialogueGroupID = 6
        });

        _guideSteps.Add(new SodaStormGuideStep3(this)
        {
            DialogueID      = "1199935"
        });

        _guideSteps.Add(new SodaStormGuideStep4(this)
        {
            DialogueID      = "1199936",
            HollowPath      = "m_widgetRapidResponseMode/m_btnRapidResponseMode"
        });
    }

    public override bool IsPrepare()
    {
        return GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.Power);
    }
}

public class SodaStormGuideStep1 : GuideStep
{
    public int DialogueGroupID;

    public SodaStormGuideStep1(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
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
    }

    private async UniTaskVoid ExecuteEnter()
    {
        Time.timeScale = 0;

        // Closes every view except the main view so the dialogue group opens over the main screen
        // alone.
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();

        Zone zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(GameSystemLocator.GuideSystem.InstigatorZoneID);
        GameSystemLocator.CameraSystem.MoveCamera(zone.BuildableMaker.transform.position, false, 0.2f);

        // Both waits pass true so they count unscaled time; with timeScale just set to 0, a scaled
        // wait would not advance.
        await UniTask.WaitForSeconds(0.2f, true);
        await UniTask.WaitForSeconds(0.2f, true);

        ModuleLocator.UI.ShowUI<DialogueView>(DialogueGroupID);
    }
}

public class SodaStormGuideStep2 : GuideStep
{
    public int GroupID;

    public SodaStormGuideStep2(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
    }

    public override void OnExit()
    {

    }
}

public class SodaStormGuideStep3    : GuideStep
{
    public string                DialogueID;

    public SodaStormGuideStep3(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }
    
    public override void OnEnter()
    {
        GuideUIStyle uiStyle        = new GuideUIStyle();
        uiStyle.DialogContent       = ModuleLocator.Localization.GetString(DialogueID);

        ModuleLocator.UI.ShowUI<GuideDialogueView>(uiStyle);
    }

    public override void OnExit()
    {
        // Restores the normal game speed that Step1 set to 0.
        Time.timeScale = 1;
    }
}

public class SodaStormGuideStep4    : GuideStep
{
    public string                DialogueID;

    public string                HollowPath;

    public SodaStormGuideStep4(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }
    
    public override void OnEnter()
    {
        Zone zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(GameSystemLocator.GuideSystem.InstigatorZoneID);
        // Opens the upgrade view for the instigator zone first, because the hollow target is
        // looked up inside that view on the next line.
        ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone);

        Transform target = ModuleLocator.UI.GetView<FacilityUpgradeView>().rectTransform.Find(HollowPath);
        GuideUIStyle uiStyle        = new GuideUIStyle();
        uiStyle.DialogContent       = ModuleLocator.Localization.GetString(DialogueID);
        uiStyle.TargetTransform     = target;

        ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(uiStyle);
    }

    public override void OnExit()
    {
    }
}
