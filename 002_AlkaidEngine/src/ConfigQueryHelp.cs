/*
 * Looks up configuration for whichever map the player is on now: each method reads CurMapID from
 * the player system and queries a table of the ConfigProvider singleton with it, so results follow
 * the current map.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
/// <summary>
/// 配置查询辅助类，提供便捷的配置查询方法
/// </summary>
public static class ConfigQueryHelp
{
    /// <summary>
    /// 获取当前地图配置
    /// </summary>
    public static Map GetMapConfig()
    {
        int curMapID = GameSystemLocator.PlayerSystem.CurMapID;
        Map mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(curMapID);
        return mapConfig;
    }

    public static NeighborhoodUnlockLevelRewardConfig GetNeighborhoodUnlockLevelRewardConfig(int level)
    {
        var mapID = GameSystemLocator.PlayerSystem.CurMapID;
        return GameBase.Singleton<ConfigProvider>.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(level, mapID);
    }

    /// <summary>
    /// Sums Star over the reward rows for levels 1 up to level - 1, so the given level itself is
    /// left out; e.g. level 3 adds the stars of rows 1 and 2, and level 1 or lower returns 0.
    /// </summary>
    public static int GetStarCount(int level)
    {
        int count = 0;
        for (int i = 1; i < level; i++)
        {
            var config = GameBase.Singleton<ConfigProvider>.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(i, GameSystemLocator.PlayerSystem.CurMapID);
            count += config.Star;
        }

        return count;
    }

    /// <summary>
    /// 获取主线任务数量
    /// </summary>
    public static int GetLevelMissionCount()
    {
        int count = 0;
        //根据配置查找当前地图对应的任务, 一级类型
        int mapID = GameSystemLocator.PlayerSystem.CurMapID;

        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(mapID);

        // Starts from the fourth entry of MainMissionLineInitIDs and follows each row's Next id,
        // counting rows until a lookup returns null.
        int curID = mapConfig.MainMissionLineInitIDs[3];
        while (true)
        {
            var missionConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MissionTable.Get(curID, mapID);
            if (missionConfig == null == true)
            {
                break;
            }
            curID = missionConfig.Next;
            count++;
        }

        return count;
    }

}
