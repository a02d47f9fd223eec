/*
 * Runs a single-step guide that centres the camera on zone 501301's build marker, shows a
 * dialogue, and on exit opens the build view for that zone. It is always eligible, and it counts
 * as already done once the zone's first staff member is recruited.
 */
using Cysharp.Threading.Tasks;

namespace AlkaidEngine
{
    public class CleanUpStrongGuideModule : StrongGuideModule
    {
        public CleanUpStrongGuideModule() : base()
        {
            ModuleType = GuideModuleType.CleanUp;

            var step = new CleanUpGuideStep1(this);
            _guideSteps.Add(step);
        }

        public override bool IsPrepare()
        {
            return true;
        }

        public override bool CanCompleteDirectly()
        {
            // Index 0 is the zone's first staff slot; once that staff member is recruited, the
            // whole guide completes at once.
            var janitor = SimulateDirector.Instance.GetZoneById(501301).GetStaffByIndex(0);
            if (janitor.IsRecruited)
                return true;

            return false;
        }
    }


    public class CleanUpGuideStep1 : GuideStep
    {
        public int ZoneId = 501301;

        public CleanUpGuideStep1(StrongGuideModule ownerModule) : base()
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
            // Removes the guide dialogue before opening BuildZoneView, which gets the same zone as
            // its user data.
            ModuleLocator.UI.CloseView<GuideDialogueView>();

            var zone = SimulateDirector.Instance.GetZoneById(ZoneId);
            ModuleLocator.UI.ShowUI<BuildZoneView>(zone);
        }

        private async UniTaskVoid ExecuteGuide()
        {
            var zone = SimulateDirector.Instance.GetZoneById(ZoneId);
            GameSystemLocator.CameraSystem.MoveCamera(zone.BuildableMaker.transform.position, false, 0.2f);
            // This wait uses scaled time, so the delay only elapses while Time.timeScale is above
            // zero.
            await UniTask.WaitForSeconds(0.2f, false);
            GuideUIStyle guideUIStyle = new GuideUIStyle();
            guideUIStyle.DialogContent = ModuleLocator.Localization.GetString("1199954");
            ModuleLocator.UI.ShowUI<GuideDialogueView>(guideUIStyle);
        }
    }
}
