/*
 * Event IDs, hashed once from fixed strings, for a rewarded-ad subsidy and cycle events.
 */
using AlkaidEngine;

public static class ADEvent
{
    //触发激励广告
    public static readonly int OnWatchGovernmentSubsidyAD = StringId.StringToHash("WatchGovernmentSubsidyAD");
    // 触发循环事件
    public static readonly int CycleEventTriggered = StringId.StringToHash("CycleEventTriggered");
}
