/*
 * Shows one guide step that points at the level-target claim button on GameMainView once mission
 * 90001 is completed. The guide counts as already done when that mission has no state or its
 * reward has been claimed. On exit the camera position is corrected.
 */
using GameConfig;

namespace AlkaidEngine
{
    public class CuredMissionCompleteStrongGuideModule : StrongGuideModule
    {
        public CuredMissionCompleteStrongGuideModule() : base()
        {
            ModuleType = GuideModuleType.CuredMissionComplete;

            var step = new CuredMissionCompleteGuideStep(this);
            _guideSteps.Add(step);
        }

        public override bool IsPrepare()
        {
            return GameSystemLocator.MissionSystem.IsMissionCompleted(90001);
        }

        public override bool CanCompleteDirectly()
        {
            var missionState = GameSystemLocator.MissionSystem.GetMissionStateByID(90001);
            // A null state is treated like a claimed one, so a missing mission record never starts
            // the guide.
            if (missionState == null || missionState.Claimed)
                return true;

            return false;
        }
    }

    public class CuredMissionCompleteGuideStep : GuideStep
    {
        public string DialogueID = "1199989";
        public string HollowRectPath = "m_goLevelTarget/m_btnClaimReward";

        public CuredMissionCompleteGuideStep(StrongGuideModule ownerModule) : base()
        {
            _ownerModule = ownerModule;
        }

        public override bool CanSkip()
        {
            return false;
        }

        public override void OnEnter()
        {
            // The button is looked up on GameMainView, which CloseAllWithOut below leaves open.
            var rectTransform = ModuleLocator.UI.GetView<GameMainView>().rectTransform.Find(HollowRectPath);
            GuideUIStyle guideUIStyle = new GuideUIStyle()
            {
                DialogContent = ModuleLocator.Localization.GetString(DialogueID),
                TargetTransform = rectTransform,
                DialogueStyle = 1,
            };
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(guideUIStyle);
        }

        public override void OnExit()
        {
            // This is the same CorrectCameraPosition(true) call that GuideCommonLastStep makes
            // after completing.
            GameSystemLocator.CameraSystem.CorrectCameraPosition(true);
        }
    }
}
