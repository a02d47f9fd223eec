/*
 * Weak hint on the mission panel, shown only on map 1 while the neighbourhood level is at least 2
 * and below 6. Each call re-picks the target: the claim button of the first completed mission
 * line, or the first line's go button when none is complete. An existing widget is retargeted in
 * place; otherwise a new one is loaded asynchronously.
 */
using AlkaidEngine;
using GameLogic;
using UnityEngine;

public class MissionWeakGuideModule : WeakGuideModule
{
    /// <summary>
    /// These bounds give the window checked in CanStartGuide: level 2 to 5 inclusive.
    /// </summary>
    public MissionWeakGuideModule()
    {
        ModuleType = WeakGuideModuleType.MissionWeakGuide;
        GuideWidgetFileName = "UP_WeakGuideWidget";
        MapID = 1;
        MINNeighborhoodUnlockLevel = 2;
        NeighborhoodUnlockLevel = 6;
    }

    /// <summary>
    /// Example on map 1: level 5 passes, level 6 fails the upper bound, and level 1 fails the lower
    /// bound.
    /// </summary>
    protected override bool CanStartGuide()
    {
        PlayerSystem playerSystem = GameSystemLocator.PlayerSystem;
        if (playerSystem.CurMapID != MapID)
        {
            return false;
        }
        if (playerSystem.NeighborhoodUnlockLevel >= NeighborhoodUnlockLevel)
        {
            return false;
        }
        if (playerSystem.NeighborhoodUnlockLevel < MINNeighborhoodUnlockLevel)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Leaving the allowed window destroys any shown widget.
    /// </summary>
    public override void TryStartGuide()
    {
        if (!CanStartGuide())
        {
            DestroyWidget();
            return;
        }

        (string, string) tuple = GetMissionWeakGuideTypeInfo();
        // Target path and text are recomputed on every call, so the hint follows mission progress.
        GuideTargetPath = tuple.Item1;
        TextID = tuple.Item2;
        MainMissionView missionView = ModuleLocator.UI.GetView<MainMissionView>();
        // With the mission panel closed nothing changes, and any existing widget is left as it is.
        if (missionView == null)
        {
            return;
        }
        TargetTransform = missionView.rectTransform.Find(GuideTargetPath) as RectTransform;
        // A live widget is moved to the new target and shown only while that target is active in
        // the hierarchy.
        if (IsGuideInProgress())
        {
            GuideWidgetInst.SetGuideContent(TargetTransform,ModuleLocator.Localization.GetString(TextID));
            GuideWidgetInst.gameObject.SetActive(TargetTransform.gameObject.activeInHierarchy);
            return;
        }

        // Marks a load in progress; CreateGuideWidget clears the flag once the widget is placed.
        bWidgetLoading = true;
        CreateGuideWidget(missionView, TextID).Forget();
    }

    /// <summary>
    /// 获取任务的弱引导类型信息
    /// 决定指向的UI元素和引导文本
    /// </summary>
    /// <returns>返回包含目标UI路径和提示文本ID的元组</returns>
    private (string, string) GetMissionWeakGuideTypeInfo()
    {
        //评估玩家是否有任何已完成任务线
        if (GameSystemLocator.MissionSystem.HasAnyCompleteMissionLine())
        {
            // 玩家有完成的任务线，指向领取按钮
            return (GetTargetTransformWhenHasCompletedMission(), "9010001");
        }
        else
        {
            // 玩家没有完成的任务线，指向进度按钮（引导玩家去完成任务）
            return ("MissionContent/MainMission0/m_available/m_progressCount/m_btnGo", "9010002");
        }
    }
    /// <summary>
    /// 当有已完成任务时，获取任务面板上应该指向的按钮位置
    /// 确定具体是哪个任务线（任务1、2或3）有已完成的任务需要领取
    /// </summary>
    /// <returns>指向第一个已完成任务的领取按钮路径</returns>
    private string GetTargetTransformWhenHasCompletedMission()
    {
        int index = 0;
        MissionSystem missionSystem=GameSystemLocator.MissionSystem;
        // 按优先级顺序检查三个任务线的完成状态
        if (missionSystem.IsMissionCompleted(missionSystem.MissionLine1ID))
            index = 0;
        else if (missionSystem.IsMissionCompleted(missionSystem.MissionLine2ID))
            index = 1;
        else if (missionSystem.IsMissionCompleted(missionSystem.MissionLine3ID))
            index = 2;
        // 返回对应任务位置的领取按钮路径
        return $"MissionContent/MainMission{index}/m_available/m_progressCount/m_btnClaim";
    }
}
