/*
 * Holds one zone instance row: its Id, name, a BaseID, initial state, build time and flags, unlock
 * conditions, default functions, recruitment checks, an int list of subdistricts, and sub-zone
 * entries. The constructor reads each field from the ByteBuf in the declared order, with each list
 * preceded by its own length, so any change in order misreads everything after it. ResolveRef
 * walks only the three lists whose elements are beans and passes the tables down to each element.
 */
namespace GameConfig
{

using System;
using System.Collections.Generic;

public sealed partial class ZoneInstConfig :  Luban.BeanBase 
{
    public ZoneInstConfig(Luban.ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        Name = _buf.ReadString();
        BaseID = _buf.ReadInt();
        // The cast has no range check, so an int with no named ZoneInitStateType member is kept as
        // it is.
        InitState = (ZoneInitStateType)_buf.ReadInt();
        NeedForeshow = _buf.ReadBool();
        BuildTime = _buf.ReadInt();
        CanAccelerate = _buf.ReadBool();
        {int n235 = System.Math.Min(_buf.ReadSize(), _buf.Size);UnlockConditions = new System.Collections.Generic.List<GameConfig.ZoneUnlockCondition>(n235);for(var i235 = 0 ; i235 < n235 ; i235++) { global::GameConfig.ZoneUnlockCondition _e235;  _e235 = GameConfig.ZoneUnlockCondition.DeserializeZoneUnlockCondition(_buf); UnlockConditions.Add(_e235);}}
        // The UnlockConditions list just read takes its length from ReadSize, clamped to
        // _buf.Size, followed by that many ZoneUnlockCondition beans, each of which reads a check
        // type and an int.
        Icon = _buf.ReadString();
        ConsumptionLevel = _buf.ReadInt();
        {int n236 = System.Math.Min(_buf.ReadSize(), _buf.Size);DefaultFunctions = new System.Collections.Generic.List<GameConfig.ZoneFunctionType>(n236);for(var i236 = 0 ; i236 < n236 ; i236++) { GameConfig.ZoneFunctionType _e236;  _e236 = (GameConfig.ZoneFunctionType)_buf.ReadInt(); DefaultFunctions.Add(_e236);}}
        {int n239 = System.Math.Min(_buf.ReadSize(), _buf.Size);RecruitmentCheckList = new System.Collections.Generic.List<GameConfig.RecruitmentCheck>(n239);for(var i239 = 0 ; i239 < n239 ; i239++) { global::GameConfig.RecruitmentCheck _e239;  _e239 = GameConfig.RecruitmentCheck.DeserializeRecruitmentCheck(_buf); RecruitmentCheckList.Add(_e239);}}
        {int n242 = System.Math.Min(_buf.ReadSize(), _buf.Size);SubdistrictList = new System.Collections.Generic.List<int>(n242);for(var i242 = 0 ; i242 < n242 ; i242++) { int _e242;  _e242 = _buf.ReadInt(); SubdistrictList.Add(_e242);}}
        // The three lists above are read in turn as ZoneFunctionType values cast from ints,
        // RecruitmentCheck beans, and plain ints; for example, a stored count of 2 followed by 4
        // and 7 yields SubdistrictList [4, 7].
        Rootdistrict = _buf.ReadBool();
        {int n244 = System.Math.Min(_buf.ReadSize(), _buf.Size);SubZoneInfos = new System.Collections.Generic.List<GameConfig.SubZoneInfo>(n244);for(var i244 = 0 ; i244 < n244 ; i244++) { global::GameConfig.SubZoneInfo _e244;  _e244 = GameConfig.SubZoneInfo.DeserializeSubZoneInfo(_buf); SubZoneInfos.Add(_e244);}}
        
        
    }

    /// <summary>
    /// SubZoneInfos is the last field the constructor reads, so when this returns, the buffer's
    /// read position sits just past this row.
    /// </summary>
    public static ZoneInstConfig DeserializeZoneInstConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.ZoneInstConfig(_buf);
    }

    public readonly int Id;
    public readonly string Name;
    public readonly int BaseID;
    public readonly GameConfig.ZoneInitStateType InitState;
    public readonly bool NeedForeshow;
    public readonly int BuildTime;
    public readonly bool CanAccelerate;
    public readonly System.Collections.Generic.List<GameConfig.ZoneUnlockCondition> UnlockConditions;
    public readonly string Icon;
    public readonly int ConsumptionLevel;
    public readonly System.Collections.Generic.List<GameConfig.ZoneFunctionType> DefaultFunctions;
    public readonly System.Collections.Generic.List<GameConfig.RecruitmentCheck> RecruitmentCheckList;
    public readonly System.Collections.Generic.List<int> SubdistrictList;
    public readonly bool Rootdistrict;
    public readonly System.Collections.Generic.List<GameConfig.SubZoneInfo> SubZoneInfos;
    public const int __ID__ = 1490005524;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// DefaultFunctions and SubdistrictList hold enums and ints, so only UnlockConditions,
    /// RecruitmentCheckList and SubZoneInfos are visited, with null entries skipped.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        
        
        
        
        
        
        foreach(var _e in UnlockConditions) { _e?.ResolveRef(tables); }
        
        
        
        
        
        
        
        
        
        
        foreach(var _e in RecruitmentCheckList) { _e?.ResolveRef(tables); }
        
        
        foreach(var _e in SubZoneInfos) { _e?.ResolveRef(tables); }
    }

    /// <summary>
    /// Most labels start lower-case, but InitState and Rootdistrict keep their capital letter, so
    /// any text matching on this output must use them as written.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "name:" + Name + ","
        + "baseID:" + BaseID + ","
        + "InitState:" + InitState + ","
        + "needForeshow:" + NeedForeshow + ","
        + "buildTime:" + BuildTime + ","
        + "canAccelerate:" + CanAccelerate + ","
        + "unlockConditions:" + Luban.StringUtil.CollectionToString(UnlockConditions) + ","
        + "icon:" + Icon + ","
        + "consumptionLevel:" + ConsumptionLevel + ","
        + "defaultFunctions:" + Luban.StringUtil.CollectionToString(DefaultFunctions) + ","
        + "recruitmentCheckList:" + Luban.StringUtil.CollectionToString(RecruitmentCheckList) + ","
        + "subdistrictList:" + Luban.StringUtil.CollectionToString(SubdistrictList) + ","
        + "Rootdistrict:" + Rootdistrict + ","
        + "subZoneInfos:" + Luban.StringUtil.CollectionToString(SubZoneInfos) + ","
        + "}";
    }
}

}
