/*
 * Static gameplay formulas that combine config tables from ConfigProvider with player state from
 * PlayerSystem. They cover patient spawn timing and count, the diamond cost of finishing a build
 * at once, the per-patient roll to abandon treatment, deep research cost and attribute values, and
 * the toilet need step. The spawn values come from the config row keyed by neighborhood unlock
 * level and current map.
 */
using UnityEngine;
using AlkaidEngine;
using GameConfig;

public static class Formula
{
    //刷新下一个病人时间
    public static int GetSpawnPatientIntervalTime()
    {
        // The result spreads around the base by alpha: a base of 60 with alpha 0.2 calls
        // GetRandom(48, 73).
        NeighborhoodUnlockLevelRewardConfig setting = GameBase.Singleton<ConfigProvider>.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel, GameSystemLocator.PlayerSystem.CurMapID);
        // 使用的全局参数
        float alpha = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.PatientSpawnParamAlpha;
        // 基础值
        int baseSpawnTime = setting.SpawnIntervalTime;
        if (GameSystemLocator.PlayerSystem.CurMapID > 1)
        {
            float evalFactor = Mathf.Clamp(GameSystemLocator.PlayerSystem.PositiveAppraisal, -50, 50) / 50f;
        }
        // 最终的刷新间隔时间
        return AlkaidEngine.Utility.Random.GetRandom(
            baseSpawnTime - (int)(alpha * baseSpawnTime),
            baseSpawnTime + (int)(alpha * baseSpawnTime) + 1
        );
    }

    /// <summary>
    /// On map 1 the appraisal factor stays 0, so the fixed base interval comes back unchanged.
    /// </summary>
    public static int GetSpawnPatientIntervalTimeFixed()
    {
        int baseSpawnTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel, GameSystemLocator.PlayerSystem.CurMapID).FixedSpawnIntervalTime;
        // 正面评级比例
        float evalFactor = 0f;
        if (GameSystemLocator.PlayerSystem.CurMapID > 1)
        {
            // 计算评价系数（-1~1）
            evalFactor = Mathf.Clamp(GameSystemLocator.PlayerSystem.PositiveAppraisal, -50, 50) / 50f;
        }
        // A higher appraisal shortens the interval: a base of 100 with multiplier 0.5 gives 66 at
        // appraisal 50 and 200 at appraisal -50.
        return (int)(baseSpawnTime / (1 + GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.PositiveRatioMultiplier * evalFactor));
    }

    //刷新病患数量
    public static int GetSpawnPatientNum()
    {
        // 使用的全局参数
        float beta = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.PatientSpawnParamBeta;
        // 基础值
        int baseSpawnCount = GameBase.Singleton<ConfigProvider>.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel, GameSystemLocator.PlayerSystem.CurMapID).SpawnCount;
        // 最终生成的病患数量
        var spawnNum = AlkaidEngine.Utility.Random.GetRandom(
            (int)(baseSpawnCount - beta * baseSpawnCount),
            (int)(baseSpawnCount + beta * baseSpawnCount + 1)
        );
        // 确保最小生成1个
        spawnNum = Mathf.Clamp(spawnNum, 1, spawnNum);
        // Base 4 with beta 0.25 calls GetRandom(3, 6); the clamp above only raises results below
        // 1.
        return spawnNum;
    }

    /// <summary>
    /// 计算区域建造立即完成的价格
    /// </summary>
    /// <param name="remainTime">建造剩余时间（秒）</param>
    /// <returns>完成所需的钻石数量</returns>
    public static int GetCostZoneBuildImmediatelyComplete(int remainTime)
    {
        // Time times unit cost, plus 1, truncated: 120 s at 0.1 per second gives 13; 0 s still
        // costs 1.
        return (int)(remainTime * GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.SpeedingupBuildUnitCost + 1f);
    }

    /// <summary>
    /// The probability is out of 10000. A failed roll raises it for next time: with an initial
    /// value of 100, a current value of 100 and mood 15, it becomes 100 + 9900 × 0.5^1.5 ≈ 3600;
    /// mood 30 resets it to the initial value.
    /// </summary>
    public static bool RollForTreatmentDiscontinuation(Patient patient)
    {
        // 先进行可能的中断检测
        if (AlkaidEngine.Utility.Random.GetRandom(1, 10001) < patient.AbandonTreatmentProbability)
        {
            return true;
        }

        // 更新中断概率
        float k = 1.5f; // 调节参数，控制增长速度
        patient.AbandonTreatmentProbability =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.InitialAbandonTreatmentProbability + (int)((10000 - patient.AbandonTreatmentProbability) * Mathf.Pow((30 - patient.Mood) / 30f, k));

        return false;
    }

    /// <summary>
    /// 计算深度研究价格
    /// </summary>
    /// <param name="illnessConfig"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int GetDeepResearchCost(IllnessConfig illnessConfig, int level)
    {
        // The cost scales with the number of consumption items: 3 items at level 2 give 3 × 1.4 =
        // 4.2, truncated to 4.
        float baseCost = 1f; // 基础花费系数
        float growthRate = 0.2f; // 每级花费增长比例
        // 计算医药制作花费
        return  (int)(illnessConfig.ConsumpItemDesc.Count * baseCost * (1 + level * growthRate));
    }
    /// <summary>
    /// 计算深度研究属性
    /// </summary>
    /// <param name="illnessConfig"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int GetDeepResearchAttribute(IllnessConfig illnessConfig, int level)
    {
        // For example, UpgradeAttribute 10 at level 3 gives 10 × 3 × 1.1 = 33.
        float fullyDeepResearch = 1.1f; // 满研进度系数
        // 计算医药属性
        return (int)(illnessConfig.UpgradeAttribute * level * fullyDeepResearch);
    }

    /// <summary>
    /// 获取尿急值增量
    /// </summary>
    /// <returns></returns>
    public static int GetToiletNeedDelta()
    {
        // A fixed step; against the 100 threshold in Actor it takes 20 ticks.
        return 5;
    }
}
