/*
 * Holds one row describing a zone function, keyed by the ZoneFunctionType enum rather than an int,
 * with display strings, item and research point amounts, a stamina cost, an int list and a float
 * time. Fields are read from the ByteBuf in declaration order, so any change to the read sequence
 * misaligns all later fields.
 */
namespace GameConfig
{

using System;
using System.Collections.Generic;

public sealed partial class ZoneFunctionTypeConfig :  Luban.BeanBase 
{
    public ZoneFunctionTypeConfig(Luban.ByteBuf _buf) 
    {
        // The key is read as an int and cast to ZoneFunctionType, so the table built from these
        // rows is keyed by enum values.
        Id = (ZoneFunctionType)_buf.ReadInt();
        Name = _buf.ReadString();
        Desc = _buf.ReadString();
        Icon = _buf.ReadString();
        Item = _buf.ReadInt();
        ResearchPoint = _buf.ReadInt();
        StaminaCost = _buf.ReadInt();
        {int n239 = System.Math.Min(_buf.ReadSize(), _buf.Size);CureIllnessList = new System.Collections.Generic.List<int>(n239);for(var i239 = 0 ; i239 < n239 ; i239++) { int _e239;  _e239 = _buf.ReadInt(); CureIllnessList.Add(_e239);}}
        // CureIllnessList above takes its length from the buffer, capped at _buf.Size, and then
        // reads that many ints; for example, a length of 2 followed by 4 and 9 gives [4, 9].
        DtTime = _buf.ReadFloat();
        
        
    }

    public static ZoneFunctionTypeConfig DeserializeZoneFunctionTypeConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.ZoneFunctionTypeConfig(_buf);
    }

    public readonly GameConfig.ZoneFunctionType Id;
    public readonly string Name;
    public readonly string Desc;
    public readonly string Icon;
    public readonly int Item;
    public readonly int ResearchPoint;
    public readonly int StaminaCost;
    public readonly System.Collections.Generic.List<int> CureIllnessList;
    public readonly float DtTime;
    public const int __ID__ = 975046144;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Every field is a primitive, string, enum or int list, so there is nothing to resolve.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        
        
        
        
        
        
        
        
        
        
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "name:" + Name + ","
        + "desc:" + Desc + ","
        + "icon:" + Icon + ","
        + "item:" + Item + ","
        + "researchPoint:" + ResearchPoint + ","
        + "staminaCost:" + StaminaCost + ","
        + "cureIllnessList:" + Luban.StringUtil.CollectionToString(CureIllnessList) + ","
        + "dtTime:" + DtTime + ","
        + "}";
    }
}

}
