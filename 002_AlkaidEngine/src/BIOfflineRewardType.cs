/// <summary>
/// The currency field of the offline_reward_claim report. OfflineRewardSystem reports offline
/// dollars as 1.
/// </summary>
public enum BIOfflineRewardType
{
    Reseach = 2,
}
