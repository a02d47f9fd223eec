/// <summary>
/// Counts neighborhood unlock reward rows whose MapID equals this config's, scanning the whole
/// table each call, so its own row counts when listed.
/// </summary>
public static class NeighborhoodLevelRewardExtension
{
    public static int GetNeighborhoodCount(this GameConfig.NeighborhoodUnlockLevelRewardConfig config)
    {
        var configs = GameBase.Singleton<ConfigProvider>.Instance.Tables
            .NeighborhoodUnlockLevelRewardTable.DataList;
        var count = 0;
        foreach (var config1 in configs)
        {
            if (config1.MapID == config.MapID)
                count++;
        }

        return count;
    }
}
