/*
 * Deserializes one mission row from a Luban buffer. The row holds the Id and MapID, a MissionType,
 * a level, a name, an int Next, a MissionConditionType, a description, four generic int parameters
 * and a list of ItemRewardInfo rewards. Fields are read strictly in constructor order, which must
 * match the serialized layout. MissionTable indexes these rows by the pair (Id, MapID), and
 * ResolveRef forwards to each reward.
 */
using System;
using System.Collections.Generic;

namespace GameConfig
{
/// <summary>
/// 任务
/// </summary>

public sealed class MissionConfig :  Luban.BeanBase 
{
    public MissionConfig(Luban.ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        MapID = _buf.ReadInt();
        Type = (MissionType)_buf.ReadInt();
        Level = _buf.ReadInt();
        Name = _buf.ReadString();
        // Next is kept as a raw int, and nothing here checks it against another mission's Id.
        Next = _buf.ReadInt();
        Condition = (MissionConditionType)_buf.ReadInt();
        Desc = _buf.ReadString();
        Param1 = _buf.ReadInt();
        Param2 = _buf.ReadInt();
        Param3 = _buf.ReadInt();
        // The reward list is read right after Param4. Its count from ReadSize is capped at
        // _buf.Size with Math.Min, that capped count also sets the list's capacity, and then that
        // many ItemRewardInfo entries are read. A count of 0 gives an empty list, never null.
        Param4 = _buf.ReadInt();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);Rewards = new System.Collections.Generic.List<GameConfig.ItemRewardInfo>(n);for(var i = 0 ; i < n ; i++) { GameConfig.ItemRewardInfo _e; _e = GameConfig.ItemRewardInfo.DeserializeItemRewardInfo(_buf); Rewards.Add(_e);}}
    }

    public static MissionConfig DeserializeMissionConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.MissionConfig(_buf);
    }

    public readonly int Id;
    public readonly int MapID;
    public readonly MissionType Type;
    public readonly int Level;
    public readonly string Name;
    public readonly int Next;
    public readonly MissionConditionType Condition;
    public readonly string Desc;
    public readonly int Param1;
    public readonly int Param2;
    public readonly int Param3;
    public readonly int Param4;
    public readonly System.Collections.Generic.List<GameConfig.ItemRewardInfo> Rewards;
   
    public const int __ID__ = -1824143410;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
        // The null-conditional call skips null entries. The constructor never adds nulls, and
        // ItemRewardInfo.ResolveRef does nothing.
        foreach (var _e in Rewards) { _e?.ResolveRef(tables); }
    }

    public override string ToString()
    {
        // Rewards is printed through Luban.StringUtil.CollectionToString, and every field,
        // including the last, is followed by a comma.
        return "{ "
        + "id:" + Id + ","
        + "mapID:" + MapID + ","
        + "type:" + Type + ","
        + "level:" + Level + ","
        + "name:" + Name + ","
        + "next:" + Next + ","
        + "condition:" + Condition + ","
        + "desc:" + Desc + ","
        + "param1:" + Param1 + ","
        + "param2:" + Param2 + ","
        + "param3:" + Param3 + ","
        + "param4:" + Param4 + ","
        + "rewards:" + Luban.StringUtil.CollectionToString(Rewards) + ","
        + "}";
    }
}

}
