/*
 * Decodes one skill pool row from the ByteBuf in a fixed order: Id, then MapID, then a SkillWeight
 * list of RandomWeight pairs.
 */
using Luban;
using System;
using System.Collections.Generic;

namespace GameConfig
{
public sealed class SkillPoolConfig : Luban.BeanBase
{
    public SkillPoolConfig(ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        // SkillWeight follows MapID as a size prefix capped at the buffer's Size, then that many
        // Value and Weight int pairs; an empty pool is stored as a size of zero.
        MapID = _buf.ReadInt();
        {int n32 = System.Math.Min(_buf.ReadSize(), _buf.Size);SkillWeight = new System.Collections.Generic.List<RandomWeight>(n32);for(var i32 = 0 ; i32 < n32 ; i32++) { GameConfig.RandomWeight _e32;  _e32 = RandomWeight.DeserializeRandomWeight(_buf); SkillWeight.Add(_e32);}}
    }

    public static SkillPoolConfig DeserializeSkillPoolConfig(ByteBuf _buf)
    {
        return new GameConfig.SkillPoolConfig(_buf);
    }

    public readonly int Id;
    public readonly int MapID;
    public readonly System.Collections.Generic.List<GameConfig.RandomWeight> SkillWeight;
   
    public const int __ID__ = -502730865;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
        // Skips null entries, and each RandomWeight's ResolveRef is empty.
        foreach (var _e in SkillWeight) { _e?.ResolveRef(tables); }
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "mapID:" + MapID + ","
        + "skillWeight:" + Luban.StringUtil.CollectionToString(SkillWeight) + ","
        + "}";
    }
}
}
