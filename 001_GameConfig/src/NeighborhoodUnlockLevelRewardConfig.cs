/*
 * Deserializes one neighborhood row for a level and map. The row holds the star, name, upgrade
 * requirement and reward items. It also holds normal and fixed patient spawn settings (intervals,
 * counts, initial counts and RandomWeight pools), an illness id list, per-minute output values,
 * offline reward conditions, waiting patients and a score requirement. Every scalar and every list
 * comes from a Luban buffer in one fixed sequence, so the constructor's read order is the binary
 * layout. NeighborhoodUnlockLevelRewardTable keys these rows by (Level, MapID), and ResolveRef
 * walks each list of nested beans.
 */
using System;
using System.Collections.Generic;

namespace GameConfig
{
public sealed class NeighborhoodUnlockLevelRewardConfig :  Luban.BeanBase 
{
    public NeighborhoodUnlockLevelRewardConfig(Luban.ByteBuf _buf) 
    {
        // Level and MapID are read first, and together they form the key that
        // NeighborhoodUnlockLevelRewardTable builds its index from.
        Level = _buf.ReadInt();
        MapID = _buf.ReadInt();
        Star = _buf.ReadInt();
        NeighborhoodName = _buf.ReadString();
        // The Rewards list follows UpgradeRequire. Like every list in this constructor, it takes
        // its length from ReadSize capped at _buf.Size with Math.Min, and a length of 0 yields an
        // empty list rather than null.
        UpgradeRequire = _buf.ReadInt();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);Rewards = new System.Collections.Generic.List<GameConfig.ItemRewardInfo>(n);for(var i = 0 ; i < n ; i++) { GameConfig.ItemRewardInfo _e; _e = GameConfig.ItemRewardInfo.DeserializeItemRewardInfo(_buf); Rewards.Add(_e);}}
        // SpawnIntervalTime and SpawnCount are followed by three lists read back to back:
        // SpawnSubareaPool, then IllnessList as plain ints, then PatientPool as RandomWeight
        // entries.
        SpawnIntervalTime = _buf.ReadInt();
        SpawnCount = _buf.ReadInt();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);SpawnSubareaPool = new System.Collections.Generic.List<GameConfig.RandomWeight>(n);for(var i = 0 ; i < n ; i++) { GameConfig.RandomWeight _e; _e = GameConfig.RandomWeight.DeserializeRandomWeight(_buf); SpawnSubareaPool.Add(_e);}}
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);IllnessList = new System.Collections.Generic.List<int>(n);for(var i = 0 ; i < n ; i++) { int _e; _e = _buf.ReadInt(); IllnessList.Add(_e);}}
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);PatientPool = new System.Collections.Generic.List<GameConfig.RandomWeight>(n);for(var i = 0 ; i < n ; i++) { GameConfig.RandomWeight _e; _e = GameConfig.RandomWeight.DeserializeRandomWeight(_buf); PatientPool.Add(_e);}}
        // The fixed settings are split around FixedPatientPool. The fixed interval and count come
        // first, then that pool, then NormalInitSpawnCount and FixedInitSpawnCount, then
        // FixedSpawnSubareaPool.
        FixedSpawnIntervalTime = _buf.ReadInt();
        FixedSpawnCount = _buf.ReadInt();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);FixedPatientPool = new System.Collections.Generic.List<GameConfig.RandomWeight>(n);for(var i = 0 ; i < n ; i++) { GameConfig.RandomWeight _e; _e = GameConfig.RandomWeight.DeserializeRandomWeight(_buf); FixedPatientPool.Add(_e);}}
        // NormalInitSpawnCount is read here, among the fixed settings, and not beside SpawnCount.
        // Moving this read would shift every value after it.
        NormalInitSpawnCount = _buf.ReadInt();
        FixedInitSpawnCount = _buf.ReadInt();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);FixedSpawnSubareaPool = new System.Collections.Generic.List<GameConfig.RandomWeight>(n);for(var i = 0 ; i < n ; i++) { GameConfig.RandomWeight _e; _e = GameConfig.RandomWeight.DeserializeRandomWeight(_buf); FixedSpawnSubareaPool.Add(_e);}}
        BillionaireReward = _buf.ReadInt();
        PatientCountPerMinute = _buf.ReadInt();
        ResearchPointOutputSpeed = _buf.ReadInt();
        // OfflineRewardConditions and then WaitingPatients are read right after this value, before
        // the final scalar.
        OfflineDollarPerMinute = _buf.ReadInt();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);OfflineRewardConditions = new System.Collections.Generic.List<GameConfig.OfflineRewardCondition>(n);for(var i = 0 ; i < n ; i++) { GameConfig.OfflineRewardCondition _e; _e = GameConfig.OfflineRewardCondition.DeserializeOfflineRewardCondition(_buf); OfflineRewardConditions.Add(_e);}}
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);WaitingPatients = new System.Collections.Generic.List<GameConfig.WaitingPatientInfo>(n);for(var i = 0 ; i < n ; i++) { GameConfig.WaitingPatientInfo _e; _e = GameConfig.WaitingPatientInfo.DeserializeWaitingPatientInfo(_buf); WaitingPatients.Add(_e);}}
        // This is the last read for the row, so the buffer is left at the start of the next row,
        // which the table's loop deserializes next.
        GainsScoreRequire = _buf.ReadInt();
    }

    public static NeighborhoodUnlockLevelRewardConfig DeserializeNeighborhoodUnlockLevelRewardConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.NeighborhoodUnlockLevelRewardConfig(_buf);
    }

    public readonly int Level;
    public readonly int MapID;
    public readonly int Star;
    public readonly string NeighborhoodName;
    public readonly int UpgradeRequire;
    public readonly System.Collections.Generic.List<GameConfig.ItemRewardInfo> Rewards;
    public readonly int SpawnIntervalTime;
    public readonly int SpawnCount;
    public readonly System.Collections.Generic.List<GameConfig.RandomWeight> SpawnSubareaPool;
    /// <summary>
    /// IllnessList holds plain ints, so it is the only list with no counterpart in ResolveRef.
    /// </summary>
    public readonly System.Collections.Generic.List<int> IllnessList;
    public readonly System.Collections.Generic.List<GameConfig.RandomWeight> PatientPool;
    public readonly int FixedSpawnIntervalTime;
    public readonly int FixedSpawnCount;
    public readonly System.Collections.Generic.List<GameConfig.RandomWeight> FixedPatientPool;
    public readonly int NormalInitSpawnCount;
    public readonly int FixedInitSpawnCount;
    public readonly System.Collections.Generic.List<GameConfig.RandomWeight> FixedSpawnSubareaPool;
    public readonly int BillionaireReward;
    public readonly int PatientCountPerMinute;
    public readonly int ResearchPointOutputSpeed;
    public readonly int OfflineDollarPerMinute;
    public readonly System.Collections.Generic.List<GameConfig.OfflineRewardCondition> OfflineRewardConditions;
    public readonly System.Collections.Generic.List<GameConfig.WaitingPatientInfo> WaitingPatients;
    public readonly int GainsScoreRequire;
   
    public const int __ID__ = -352034045;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Resolves the six bean lists in declaration order, and the null-conditional call passes over
    /// null elements. ItemRewardInfo.ResolveRef and OfflineRewardCondition.ResolveRef do nothing.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        foreach (var _e in Rewards) { _e?.ResolveRef(tables); }
        foreach (var _e in SpawnSubareaPool) { _e?.ResolveRef(tables); }
        foreach (var _e in PatientPool) { _e?.ResolveRef(tables); }
        foreach (var _e in FixedPatientPool) { _e?.ResolveRef(tables); }
        foreach (var _e in FixedSpawnSubareaPool) { _e?.ResolveRef(tables); }
        foreach (var _e in OfflineRewardConditions) { _e?.ResolveRef(tables); }
        foreach (var _e in WaitingPatients) { _e?.ResolveRef(tables); }
    }

    public override string ToString()
    {
        // Lists are printed with Luban.StringUtil.CollectionToString. The NeighborhoodName label
        // keeps its capital N, while every other label starts lowercase.
        return "{ "
        + "level:" + Level + ","
        + "mapID:" + MapID + ","
        + "star:" + Star + ","
        + "NeighborhoodName:" + NeighborhoodName + ","
        + "upgradeRequire:" + UpgradeRequire + ","
        + "rewards:" + Luban.StringUtil.CollectionToString(Rewards) + ","
        + "spawnIntervalTime:" + SpawnIntervalTime + ","
        + "spawnCount:" + SpawnCount + ","
        + "spawnSubareaPool:" + Luban.StringUtil.CollectionToString(SpawnSubareaPool) + ","
        + "illnessList:" + Luban.StringUtil.CollectionToString(IllnessList) + ","
        + "patientPool:" + Luban.StringUtil.CollectionToString(PatientPool) + ","
        + "fixedSpawnIntervalTime:" + FixedSpawnIntervalTime + ","
        + "fixedSpawnCount:" + FixedSpawnCount + ","
        + "fixedPatientPool:" + Luban.StringUtil.CollectionToString(FixedPatientPool) + ","
        + "normalInitSpawnCount:" + NormalInitSpawnCount + ","
        + "fixedInitSpawnCount:" + FixedInitSpawnCount + ","
        + "fixedSpawnSubareaPool:" + Luban.StringUtil.CollectionToString(FixedSpawnSubareaPool) + ","
        + "billionaireReward:" + BillionaireReward + ","
        + "patientCountPerMinute:" + PatientCountPerMinute + ","
        + "researchPointOutputSpeed:" + ResearchPointOutputSpeed + ","
        + "offlineDollarPerMinute:" + OfflineDollarPerMinute + ","
        + "offlineRewardConditions:" + Luban.StringUtil.CollectionToString(OfflineRewardConditions) + ","
        + "waitingPatients:" + Luban.StringUtil.CollectionToString(WaitingPatients) + ","
        + "gainsScoreRequire:" + GainsScoreRequire + ","
        + "}";
    }
}

}
