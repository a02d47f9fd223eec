/*
 * Holds one patient spawn row decoded from a Luban ByteBuf. The constructor reads, in a fixed
 * order, an id, an illness id, a weighted AppearancePool list and fifteen more ints into readonly
 * fields. Tables build each row through DeserializePatientSpawnDataConfig and later call
 * ResolveRef, which here only forwards to the pool entries. ToString renders every field for logs.
 */
using Luban;
using System;
using System.Collections.Generic;

namespace GameConfig
{
public sealed class PatientSpawnDataConfig : Luban.BeanBase
{
    public PatientSpawnDataConfig(ByteBuf _buf) 
    {
        // Fields are read in exactly the order they were serialized, so reordering or inserting a
        // read shifts every later value.
        Id = _buf.ReadInt();
        // After IllnessId comes AppearancePool: a size prefix, capped at the buffer's Size so a
        // bad count cannot drive a huge allocation, then that many RandomWeight records, each
        // consuming two ints.
        IllnessId = _buf.ReadInt();
        {int n30 = System.Math.Min(_buf.ReadSize(), _buf.Size);AppearancePool = new System.Collections.Generic.List<RandomWeight>(n30);for(var i30 = 0 ; i30 < n30 ; i30++) { GameConfig.RandomWeight _e30;  _e30 = RandomWeight.DeserializeRandomWeight(_buf); AppearancePool.Add(_e30);}}
        // Each Min and Max value is stored as read, and the constructor applies no ordering
        // between the two values of a pair.
        MinHP = _buf.ReadInt();
        MaxHP = _buf.ReadInt();
        MinMood = _buf.ReadInt();
        MaxMood = _buf.ReadInt();
        MinAestheticReq = _buf.ReadInt();
        MaxAestheticReq = _buf.ReadInt();
        MinCleanlinessReq = _buf.ReadInt();
        MaxCleanlinessReq = _buf.ReadInt();
        PatienceModifyInterval = _buf.ReadInt();
        MinPatienceDelta = _buf.ReadInt();
        MaxPatience = _buf.ReadInt();
        PatienceExhaustDamage = _buf.ReadInt();
        DropLitterInterval = _buf.ReadInt();
        DropLitterValue = _buf.ReadInt();
        LitterAffectMood = _buf.ReadInt();
    }

    /// <summary>
    /// Static factory used by the table loader; it only forwards to the constructor, so it advances
    /// the same buffer.
    /// </summary>
    public static PatientSpawnDataConfig DeserializePatientSpawnDataConfig(ByteBuf _buf)
    {
        return new GameConfig.PatientSpawnDataConfig(_buf);
    }

    public readonly int Id;
    public readonly int IllnessId;
    public readonly System.Collections.Generic.List<GameConfig.RandomWeight> AppearancePool;
    public readonly int MinHP;
    public readonly int MaxHP;
    public readonly int MinMood;
    public readonly int MaxMood;
    public readonly int MinAestheticReq;
    public readonly int MaxAestheticReq;
    public readonly int MinCleanlinessReq;
    public readonly int MaxCleanlinessReq;
    public readonly int PatienceModifyInterval;
    public readonly int MinPatienceDelta;
    public readonly int MaxPatience;
    public readonly int PatienceExhaustDamage;
    public readonly int DropLitterInterval;
    public readonly int DropLitterValue;
    public readonly int LitterAffectMood;
   
    /// <summary>
    /// GetTypeId returns this constant so code holding a BeanBase can identify the concrete type.
    /// </summary>
    public const int __ID__ = 345888706;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
        // The null-conditional call skips null pool entries, and RandomWeight's ResolveRef is
        // empty, so this leaves the data unchanged.
        foreach (var _e in AppearancePool) { _e?.ResolveRef(tables); }
    }

    public override string ToString()
    {
        // The output keeps a trailing comma before the closing brace; for example, Id 5 and
        // IllnessId 2 start as "{ id:5,illnessId:2,appearancePool:".
        return "{ "
        + "id:" + Id + ","
        + "illnessId:" + IllnessId + ","
        + "appearancePool:" + Luban.StringUtil.CollectionToString(AppearancePool) + ","
        + "minHP:" + MinHP + ","
        + "maxHP:" + MaxHP + ","
        + "minMood:" + MinMood + ","
        + "maxMood:" + MaxMood + ","
        + "minAestheticReq:" + MinAestheticReq + ","
        + "maxAestheticReq:" + MaxAestheticReq + ","
        + "minCleanlinessReq:" + MinCleanlinessReq + ","
        + "maxCleanlinessReq:" + MaxCleanlinessReq + ","
        + "patienceModifyInterval:" + PatienceModifyInterval + ","
        + "minPatienceDelta:" + MinPatienceDelta + ","
        + "maxPatience:" + MaxPatience + ","
        + "patienceExhaustDamage:" + PatienceExhaustDamage + ","
        + "dropLitterInterval:" + DropLitterInterval + ","
        + "dropLitterValue:" + DropLitterValue + ","
        + "litterAffectMood:" + LitterAffectMood + ","
        + "}";
    }
}
}
