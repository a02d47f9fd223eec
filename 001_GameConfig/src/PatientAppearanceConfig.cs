/*
 * Deserializes one patient appearance row from a Luban buffer: an int id, an icon string, a
 * GenderType, a model string and two string pools, DescIdPool and TraitIdPool. The scalar fields
 * are read first and the two pools last, each pool with its own count. PatientAppearanceTable keys
 * rows by Id. With no nested beans, ResolveRef is empty.
 */
using System;
using System.Collections.Generic;

namespace GameConfig
{
/// <summary>
/// 病人外貌
/// </summary>

public sealed class PatientAppearanceConfig :  Luban.BeanBase 
{
    public PatientAppearanceConfig(Luban.ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        Icon = _buf.ReadString();
        // Gender is cast from an int without checking that GenderType defines that value.
        Gender = (GenderType)_buf.ReadInt();
        // Each pool after Model gets its length from ReadSize capped at _buf.Size with Math.Min,
        // then reads that many strings. A length of 2 means two ReadString calls, and 0 gives an
        // empty list. DescIdPool is read before TraitIdPool.
        Model = _buf.ReadString();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);DescIdPool = new System.Collections.Generic.List<string>(n);for(var i = 0 ; i < n ; i++) { string _e; _e = _buf.ReadString(); DescIdPool.Add(_e);}}
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);TraitIdPool = new System.Collections.Generic.List<string>(n);for(var i = 0 ; i < n ; i++) { string _e; _e = _buf.ReadString(); TraitIdPool.Add(_e);}}
    }

    public static PatientAppearanceConfig DeserializePatientAppearanceConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.PatientAppearanceConfig(_buf);
    }

    public readonly int Id;
    public readonly string Icon;
    public readonly GenderType Gender;
    public readonly string Model;
    public readonly System.Collections.Generic.List<string> DescIdPool;
    public readonly System.Collections.Generic.List<string> TraitIdPool;
   
    public const int __ID__ = -2006012469;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "icon:" + Icon + ","
        + "gender:" + Gender + ","
        + "model:" + Model + ","
        + "descIdPool:" + Luban.StringUtil.CollectionToString(DescIdPool) + ","
        + "traitIdPool:" + Luban.StringUtil.CollectionToString(TraitIdPool) + ","
        + "}";
    }
}

}
