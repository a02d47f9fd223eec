/*
 * Holds one row of zone base data read from a Luban ByteBuf: an Id, display strings, the zone's
 * type and function, a list of recruitment costs, a queue warning limit, a flag and the int
 * MaxDustMan. The constructor reads fields strictly in the order they sit in the binary data, so
 * changing or reordering any read shifts every later field. ResolveRef then passes the tables to
 * each nested recruitment cost.
 */
namespace GameConfig
{

using System;
using System.Collections.Generic;

public sealed partial class ZoneBaseInfoConfig :  Luban.BeanBase 
{
    public ZoneBaseInfoConfig(Luban.ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        TypeName = _buf.ReadString();
        Desc = _buf.ReadString();
        Icon = _buf.ReadString();
        BubbleIcon = _buf.ReadString();
        // Enum fields are stored as plain ints and cast without a range check, so an unknown
        // number becomes an unnamed enum value.
        ZoneType = (ZoneType)_buf.ReadInt();
        Function = (ZoneFunctionType)_buf.ReadInt();
        {int n236 = System.Math.Min(_buf.ReadSize(), _buf.Size);RecruitmentCostInfos = new System.Collections.Generic.List<GameConfig.RecruitmentCostInfo>(n236);for(var i236 = 0 ; i236 < n236 ; i236++) { global::GameConfig.RecruitmentCostInfo _e236;  _e236 = GameConfig.RecruitmentCostInfo.DeserializeRecruitmentCostInfo(_buf); RecruitmentCostInfos.Add(_e236);}}
        // The list just read takes its length from ReadSize, clamped to _buf.Size, and then
        // deserializes that many RecruitmentCostInfo entries; a count of 0 gives an empty list,
        // never null.
        QueueWarningLimit = _buf.ReadInt();
        IsDTZone = _buf.ReadBool();
        MaxDustMan = _buf.ReadInt();
        
        
    }

    public static ZoneBaseInfoConfig DeserializeZoneBaseInfoConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.ZoneBaseInfoConfig(_buf);
    }

    public readonly int Id;
    public readonly string TypeName;
    public readonly string Desc;
    public readonly string Icon;
    public readonly string BubbleIcon;
    public readonly GameConfig.ZoneType ZoneType;
    public readonly GameConfig.ZoneFunctionType Function;
    public readonly System.Collections.Generic.List<GameConfig.RecruitmentCostInfo> RecruitmentCostInfos;
    public readonly int QueueWarningLimit;
    public readonly bool IsDTZone;
    public readonly int MaxDustMan;
    public const int __ID__ = 1838365229;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
        
        
        
        
        
        
        
        
        
        // The null-conditional call skips null entries, and the list itself is always created by
        // the constructor.
        foreach(var _e in RecruitmentCostInfos) { _e?.ResolveRef(tables); }
        
        
        
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "typeName:" + TypeName + ","
        + "desc:" + Desc + ","
        + "icon:" + Icon + ","
        + "bubbleIcon:" + BubbleIcon + ","
        + "zoneType:" + ZoneType + ","
        + "function:" + Function + ","
        + "recruitmentCostInfos:" + Luban.StringUtil.CollectionToString(RecruitmentCostInfos) + ","
        + "queueWarningLimit:" + QueueWarningLimit + ","
        + "isDTZone:" + IsDTZone + ","
        + "maxDustMan:" + MaxDustMan + ","
        + "}";
    }
}

}
