/*
 * Four-step guide for moving on from the first map, prepared once the player holds enough of the
 * map's cured-reward item.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;

public class UnlockNewMapStrongGuideModule : StrongGuideModule
{
    public UnlockNewMapStrongGuideModule()
    {
        ModuleType = GuideModuleType.UnlockNewMap;
        // The first two steps show dialogue on the main view's department button and then on the
        // locked item in the department switch view.
        CommonClickDialogueGuideStep commonClickDialogueGuideStep1 = new CommonClickDialogueGuideStep(this);
        commonClickDialogueGuideStep1.DialogueID = "1199981";
        commonClickDialogueGuideStep1.ViewType = typeof(GameMainView);
        commonClickDialogueGuideStep1.HollowPath = "m_btnDepartment";
        commonClickDialogueGuideStep1.ClickAnyWhere = false;
        commonClickDialogueGuideStep1.DialogueStyle = 3;
        _guideSteps.Add(commonClickDialogueGuideStep1);

        CommonClickDialogueGuideStep commonClickDialogueGuideStep2 = new CommonClickDialogueGuideStep(this);
        commonClickDialogueGuideStep2.DialogueID = "1199982";
        commonClickDialogueGuideStep2.ViewType = typeof(DepartmentSwitchView);
        commonClickDialogueGuideStep2.HollowPath = "DepartmentSwitch/DepartmentLockItem/m_btnLockClick";
        commonClickDialogueGuideStep2.ClickAnyWhere = false;
        commonClickDialogueGuideStep2.DialogueStyle = 3;
        _guideSteps.Add(commonClickDialogueGuideStep2);

        // The third step uses a different step type, pointing at the switch-next-map button in the
        // unlock view.
        CommonFunctionGuideStep commonFunctionGuideStep3 = new CommonFunctionGuideStep(this);
        commonFunctionGuideStep3.DialogueID = "1199983";
        commonFunctionGuideStep3.ViewType = typeof(UnlockNewDeptView);
        commonFunctionGuideStep3.HollowPath = "m_btnSwitchNextMap";
        commonFunctionGuideStep3.ArrowStyle = 2;
        _guideSteps.Add(commonFunctionGuideStep3);

        // The final dialogue returns to the main view, with ClickAnyWhere set to true.
        CommonClickDialogueGuideStep commonClickDialogueGuideStep4 = new CommonClickDialogueGuideStep(this);
        commonClickDialogueGuideStep4.DialogueID = "1199984";
        commonClickDialogueGuideStep4.ViewType = typeof(GameMainView);
        commonClickDialogueGuideStep4.HollowPath = "m_btnDepartment";
        commonClickDialogueGuideStep4.ClickAnyWhere = true;
        commonClickDialogueGuideStep4.DialogueStyle = 3;
        _guideSteps.Add(commonClickDialogueGuideStep4);

    }

    public override bool IsPrepare()
    {
        //当前医院曝光值满足解锁下一个医院
        GameConfig.Map mapConfig = GameSystemLocator.PlayerSystem.MapConfig;
        // Prepared when the held amount of mapConfig.CuredReward reaches UnlockTargetNumber.
        if (GameSystemLocator.PlayerSystem.HasEnoughItem(mapConfig.CuredReward,
            mapConfig.UnlockTargetNumber))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Example: with CurMapID at 2, TryToStartGuide marks this guide done without playing any step.
    /// </summary>
    public override bool CanCompleteDirectly()
    {
        //已不在第一张地图时，直接完成引导
        if (GameSystemLocator.PlayerSystem.CurMapID > 1)
        {
            return true;
        }

        return false;
    }

}
