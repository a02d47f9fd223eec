/*
 * Defines a guide that walks the player through claiming cured-patient rewards, plus its opening
 * step. The module becomes eligible once the patient system holds enough pending reward and the
 * TriageExpansion guide is done, and it never completes directly. The first step pauses the game
 * and shows a full dialogue. The next two steps highlight parts of CuredPatientRewardView, and
 * GuideCommonLastStep ends the run and restores the time scale.
 */
using GameConfig;
using Cysharp.Threading.Tasks;

namespace AlkaidEngine
{
    public class ClaimCuredRewardStrongGuideModule : StrongGuideModule
    {
        public ClaimCuredRewardStrongGuideModule() : base()
        {
            ModuleType = GuideModuleType.ClaimCuredRewardGuide;

            var step1 = new ClaimCuredRewardGuideStep1(this);
            step1.DialogueID = "1199977";
            _guideSteps.Add(step1);

            var step2 = new CommonClickDialogueGuideStep(this);
            step2.DialogueID = "1199978";
            step2.ViewType = typeof(CuredPatientRewardView);
            step2.HollowPath = "ItemRoot";
            step2.ClickAnyWhere = true;
            _guideSteps.Add(step2);

            var step3 = new CommonFunctionGuideStep(this);
            step3.DialogueID = "1199979";
            step3.ViewType = typeof(CuredPatientRewardView);
            step3.HollowPath = "m_btnClaim";
            step3.ArrowStyle = 2;
            _guideSteps.Add(step3);

            // Closes the sequence; its OnExit sets Time.timeScale back to 1 after the pause
            // started in step one.
            var lastStep = new GuideCommonLastStep(this);
            _guideSteps.Add(lastStep);
        }

        public override bool IsPrepare()
        {
            var pendingRerward = GameSystemLocator.PatientSystem.GetPendingClaimReward();
            // The pending amount is compared with PiggyBankActiveThreshold from the misc table.
            // With a threshold of 500, a pending amount of 499 returns false here, while 500 goes
            // on to the guide check.
            if (pendingRerward < GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.PiggyBankActiveThreshold)
                return false;

            if (GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.TriageExpansion))
                return true;

            return false;
        }

        public override bool CanCompleteDirectly()
        {
            return false;
        }
    }

    public class ClaimCuredRewardGuideStep1 : GuideStep
    {
        public string DialogueID = "1199977";

        public ClaimCuredRewardGuideStep1(StrongGuideModule ownerModule) : base()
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
        }

        private async UniTaskVoid ExecuteGuide()
        {
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            GameSystemLocator.CameraSystem.MoveCamera(new UnityEngine.Vector3(12.44f, 0, 3.9f), false, 0.2f);
            // Gives the 0.2 second camera move time to play out, counted on unscaled time, before
            // the game clock is stopped below.
            await UniTask.WaitForSeconds(0.2f, true);

            UnityEngine.Time.timeScale = 0;
            GuideUIStyle guideUIStyle = new GuideUIStyle()
            {
                DialogContent = ModuleLocator.Localization.GetString(DialogueID),
            };
            ModuleLocator.UI.ShowUI<GuideDialogueView>(guideUIStyle);
        }
    }
}
