/*
 * Sets up a two-step guide in which each step gets a dialogue and a path under the level-target
 * area of the main view. It is always eligible, and it is skipped as complete once the
 * StaffTraining guide is done.
 */
using GameConfig;

namespace AlkaidEngine
{
    public class CuredMissionStrongGuideModule : StrongGuideModule
    {
        public CuredMissionStrongGuideModule() : base()
        {
            ModuleType = GuideModuleType.CuredMissionGuide;

            var step1 = new CuredMissionGuideStep1(this);
            step1.DialogueID = "1199986";
            step1.HollowPath = "m_goLevelTarget/m_goPatientInfo";
            _guideSteps.Add(step1);


            var step2 = new CuredMissionGuideStep2(this);
            step2.DialogueID = "1199987";
            step2.HollowPath = "m_goLevelTarget";
            _guideSteps.Add(step2);
        }

        public override bool IsPrepare()
        {
            return true;
        }

        public override bool CanCompleteDirectly()
        {
            // Completion of StaffTraining alone decides the skip.
            if (GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.StaffTraining))
                return true;

            return false;
        }
    }
}
