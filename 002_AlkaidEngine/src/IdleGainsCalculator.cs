/*
 * Computes a level's idle gains from its saved facility values and staff levels, checked against
 * thresholds in that level's map config.
 */
using UnityEngine;

public static class IdleGainsCalculator
{
    public static int CalculateIdleGains(LevelData levelData)
    {
        int facilityBaseScore = 0;
        int triageStaffBaseScore = 0;
        int dtStaffBaseScore = 0; //收费台考评基础分值
        CalculateIdleGainsBaseScore(levelData, ref facilityBaseScore, ref triageStaffBaseScore, ref dtStaffBaseScore);
        // The power is truncated to int before multiplying, e.g. a facility base of 1000 gives
        // 1000^0.3 ≈ 7.94, so 7, and with triage 3 and dt 2 the score is 42; if any base is 0 the
        // score is 0.
        int facilityScore = (int)Mathf.Pow(facilityBaseScore, 0.3f) * triageStaffBaseScore * dtStaffBaseScore;

        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(levelData.MapID);
        int idleGains = 0;
        //放置收益实际计算逻辑
        if (facilityScore >= mapConfig.MinGainsScore)
        {
            // Below MinGainsScore the gain stays 0; otherwise it is (score - MinGainsScore) *
            // GainsUnitPrice + MinGainsValue, scaled by LevelIdleGainsIntervalTime / 60 and
            // truncated.
            idleGains = (int)(((facilityScore - mapConfig.MinGainsScore) * mapConfig.GainsUnitPrice + mapConfig.MinGainsValue) * GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.LevelIdleGainsIntervalTime / 60f);
        }

        return idleGains;
    }

    static void CalculateIdleGainsBaseScore(LevelData levelData, ref int facilityBaseScore, ref int triageStaffBaseScore, ref int dtStaffBaseScore)
    {
        // Facility values count only for non-triage ids, while staff levels go into the triage or
        // dt total according to their zone id.
        foreach (var facility in levelData.Facilites)
        {
            if (!IsFromTriage(facility.Key)) facilityBaseScore += facility.Value;
        }

        foreach (var zone in levelData.Zones)
        {
            foreach (var staff in zone.Value.StaffDatas.Values)
            {
                if (IsFromTriage(zone.Key)) triageStaffBaseScore += staff.Level;
                else dtStaffBaseScore += staff.Level;
            }
        }
    }

    /// <summary>
    /// Drops trailing digits from an id of 1000 or more until it is at most 1000, then checks for
    /// 401; e.g. 40102 becomes 401 and is triage, and ids under 1000 never are.
    /// </summary>
    static bool IsFromTriage(int id)
    {
        if (id < 1000) return false;

        while (id > 1000)
        {
            id /= 10;
        }

        if (id == 401) return true;
        return false;
    }
}
