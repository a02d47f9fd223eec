using AlkaidEngine;

/// <summary>
/// 任务通用事件
/// </summary>
public static class MissionEvent
{
    /// <summary>
    /// 完成一个任务，派发事件告知完成，UI需要注册此事件（附带参数1：任务类型）
    /// </summary>
    public static readonly int OnMissionComplete = StringId.StringToHash("OnMissionComplete");

    /// <summary>
    /// 领取任务，参数1：领取奖励的任务类型
    /// </summary>
    public static readonly int OnMissionClaimed = StringId.StringToHash("OnMissionClaimed");

    /// <summary>
    /// 关卡任务更新事件
    /// 用于通知关卡任务系统更新进度
    /// 参数：任务类型（GameConfig.UnlockTaskType）、当前值、附加参数
    /// </summary>
    public static readonly int OnLevelMissionUpdate = StringId.StringToHash("OnLevelMissionUpdate");
}
