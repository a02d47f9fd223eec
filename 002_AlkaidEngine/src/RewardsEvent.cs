using AlkaidEngine;

/// <summary>
/// 奖励相关事件
/// </summary>
public static class RewardsEvent
{
    /// <summary>
    /// 刷新奖励事件
    /// </summary>
    public static readonly int OnRefreshRewards = StringId.StringToHash("OnRefreshRewards");
}
