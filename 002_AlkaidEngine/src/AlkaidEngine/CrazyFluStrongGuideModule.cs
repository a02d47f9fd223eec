/*
 * Drives a four-step guide on map 1 around the patient that started the guide, read from
 * GuideSystem.GuideInstigator. Step one pauses the game, makes the camera follow that patient and
 * points at its illness widget. Step two opens PatientInfoView and highlights its treatment step
 * list, and step three points at the first step's button in that same view. Step four opens
 * FunctionTipsView for TriageMask, points at its build button and closes PatientInfoView on exit.
 * Steps three and four are skipped once TriageMask is active.
 */
using GameConfig;
using Cysharp.Threading.Tasks;

namespace AlkaidEngine
{
    public class CrazyFluStrongGuideModule : StrongGuideModule
    {
        public CrazyFluStrongGuideModule() : base()
        {
            ModuleType = GuideModuleType.CrazyFlu;
            MapID = 1;

            var step1 = new CrazyFluGuideStep1(this);
            step1.DialogueID = "1199939";
            _guideSteps.Add(step1);

            var step2 = new CrazyFluGuideStep2(this);
            step2.DialogueID = "1199940";
            _guideSteps.Add(step2);

            var step3 = new CrazyFluGuideStep3(this);
            step3.DialogueID = "1199941";
            _guideSteps.Add(step3);

            var step4 = new CrazyFluGuideStep4(this);
            step4.DialogueID = "1199942";
            _guideSteps.Add(step4);
        }

        public override bool IsPrepare()
        {
            return true;
        }

        public override bool CanCompleteDirectly()
        {
            return false;
        }

        public override void ModuleComplete()
        {
            // Runs the base completion first, then undoes the timeScale = 0 and FollowActor
            // settings made in CrazyFluGuideStep1.
            base.ModuleComplete();

            UnityEngine.Time.timeScale = 1f;
            GameSystemLocator.CameraSystem.StopFollowActor();
        }
    }

    class CrazyFluGuideStep1 : GuideStep
    {
        public string DialogueID;

        public CrazyFluGuideStep1(StrongGuideModule ownerModule) : base()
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

        }

        private async UniTaskVoid ExecuteEnter()
        {
            // The clock stops before the wait, so the wait below has to ignore time scale or it
            // would never end.
            UnityEngine.Time.timeScale = 0;

            // The guide has to be started by a Patient; any other instigator leaves this null, and
            // the IllnessID read below then fails.
            var triggeredPatient = GameSystemLocator.GuideSystem.GuideInstigator as Patient;
            GameSystemLocator.CameraSystem.FollowActor = triggeredPatient;
            await UniTask.WaitForSeconds(0.2f, true);

            var rectTransform = GameSystemLocator.PatientSystem.GetIllnessFollowObjectWidgetByID(triggeredPatient.IllnessID).BtnRectTransform;

            // Other windows close only after the widget is found; GameMainView stays open.
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            GuideUIStyle guideUIStyle = new GuideUIStyle()
            {
                DialogContent = ModuleLocator.Localization.GetString(DialogueID),
                TargetTransform = rectTransform,
            };
            ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(guideUIStyle);
        }
    }

    class CrazyFluGuideStep2 : GuideStep
    {
        public string DialogueID;

        public CrazyFluGuideStep2(StrongGuideModule ownerModule) : base()
        {
            _ownerModule = ownerModule;
        }

        public override bool CanSkip()
        {
            return false;
        }

        public override void OnEnter()
        {
            var triggeredPatient = GameSystemLocator.GuideSystem.GuideInstigator as Patient;
            // PatientInfoView is opened with the patient as its data, then fetched right away so
            // the treatment step list can be located by path.
            ModuleLocator.UI.ShowUI<PatientInfoView>(triggeredPatient);
            var rectTransform = ModuleLocator.UI.GetView<PatientInfoView>().rectTransform.Find("Content/m_scrollDTSteps");

            GuideUIStyle guideUIStyle = new GuideUIStyle()
            {
                DialogContent = ModuleLocator.Localization.GetString(DialogueID),
                TargetTransform = rectTransform,
                IsAnywhereToNext = true,
            };
            ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(guideUIStyle);
        }

        public override void OnExit()
        {

        }
    }

    class CrazyFluGuideStep3 : GuideStep
    {
        public string DialogueID;

        public CrazyFluGuideStep3(StrongGuideModule ownerModule) : base()
        {
            _ownerModule = ownerModule;
        }

        public override bool CanSkip()
        {
            // This step is skipped whenever the TriageMask zone function is already active.
            return GameSystemLocator.HospitalDispatchSystem.IsZoneFunctionTypeActive(ZoneFunctionType.TriageMask);
        }

        public override void OnEnter()
        {
            // This relies on PatientInfoView still being open from step two; the path leads to the
            // first treatment step's button.
            var rectTransform = ModuleLocator.UI.GetView<PatientInfoView>().rectTransform.Find("Content/m_scrollDTSteps/Viewport/Content/DTStep1/m_btnClick");
            ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), rectTransform,
                2, 0);
        }

        public override void OnExit()
        {

        }
    }

    class CrazyFluGuideStep4 : GuideStep
    {
        public string DialogueID;

        public CrazyFluGuideStep4(StrongGuideModule ownerModule) : base()
        {
            _ownerModule = ownerModule;
        }

        public override bool CanSkip()
        {
            return GameSystemLocator.HospitalDispatchSystem.IsZoneFunctionTypeActive(ZoneFunctionType.TriageMask);
        }

        public override void OnEnter()
        {
            var config = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(ZoneFunctionType.TriageMask);
            // The tips view is built from the TriageMask function config with a null first
            // argument, then looked up to find its build-zone button.
            FunctionTipsParams functionTipsParams = new FunctionTipsParams(null, config);
            ModuleLocator.UI.ShowUI<FunctionTipsView>(functionTipsParams);

            var rectTransform = ModuleLocator.UI.GetView<FunctionTipsView>().rectTransform.Find("Content/m_goRequireZone/m_btnBuildZone");
            ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), rectTransform,
                2, 0);
        }

        public override void OnExit()
        {
            // Closes the PatientInfoView that has stayed open since step two.
            ModuleLocator.UI.CloseView<PatientInfoView>();
        }
    }
}
