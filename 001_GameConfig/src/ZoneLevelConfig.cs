/*
 * Holds one level row for a zone: an Id and Level pair, which ZoneLevelConfigTable uses as its
 * composite key, an int list named Exp, a function unlocked at that level, facilities given, a
 * reputation value and three int lists of reductions. The constructor reads these from the ByteBuf
 * in declaration order, each list preceded by its length, and since there are no bean fields,
 * ResolveRef does nothing.
 */
namespace GameConfig
{

using System;
using System.Collections.Generic;

public sealed partial class ZoneLevelConfig :  Luban.BeanBase 
{
    public ZoneLevelConfig(Luban.ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        Level = _buf.ReadInt();
        {int n242 = System.Math.Min(_buf.ReadSize(), _buf.Size);Exp = new System.Collections.Generic.List<int>(n242);for(var i242 = 0 ; i242 < n242 ; i242++) { int _e242;  _e242 = _buf.ReadInt(); Exp.Add(_e242);}}
        // Exp was read as a length capped at _buf.Size followed by that many ints; a stored length
        // of 3 with values 10, 20 and 30 gives Exp [10, 20, 30].
        UnlockFunction = (ZoneFunctionType)_buf.ReadInt();
        {int n243 = System.Math.Min(_buf.ReadSize(), _buf.Size);GiveFacilites = new System.Collections.Generic.List<int>(n243);for(var i243 = 0 ; i243 < n243 ; i243++) { int _e243;  _e243 = _buf.ReadInt(); GiveFacilites.Add(_e243);}}
        // GiveFacilites, just above, uses the same length-then-ints layout.
        Reputation = _buf.ReadInt();
        {int n244 = System.Math.Min(_buf.ReadSize(), _buf.Size);CofeeFeatureReduce = new System.Collections.Generic.List<int>(n244);for(var i244 = 0 ; i244 < n244 ; i244++) { int _e244;  _e244 = _buf.ReadInt(); CofeeFeatureReduce.Add(_e244);}}
        {int n245 = System.Math.Min(_buf.ReadSize(), _buf.Size);CleanFeatureReduce = new System.Collections.Generic.List<int>(n245);for(var i245 = 0 ; i245 < n245 ; i245++) { int _e245;  _e245 = _buf.ReadInt(); CleanFeatureReduce.Add(_e245);}}
        {int n246 = System.Math.Min(_buf.ReadSize(), _buf.Size);AestheticsFeatureReduce = new System.Collections.Generic.List<int>(n246);for(var i246 = 0 ; i246 < n246 ; i246++) { int _e246;  _e246 = _buf.ReadInt(); AestheticsFeatureReduce.Add(_e246);}}
        
        
    }

    /// <summary>
    /// The three lists CofeeFeatureReduce, CleanFeatureReduce and AestheticsFeatureReduce are read
    /// in that order after Reputation, so swapping any two in the data swaps their contents here.
    /// </summary>
    public static ZoneLevelConfig DeserializeZoneLevelConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.ZoneLevelConfig(_buf);
    }

    public readonly int Id;
    public readonly int Level;
    public readonly System.Collections.Generic.List<int> Exp;
    public readonly GameConfig.ZoneFunctionType UnlockFunction;
    public readonly System.Collections.Generic.List<int> GiveFacilites;
    public readonly int Reputation;
    public readonly System.Collections.Generic.List<int> CofeeFeatureReduce;
    public readonly System.Collections.Generic.List<int> CleanFeatureReduce;
    public readonly System.Collections.Generic.List<int> AestheticsFeatureReduce;
    public const int __ID__ = -1112092550;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "level:" + Level + ","
        + "exp:" + Luban.StringUtil.CollectionToString(Exp) + ","
        + "unlockFunction:" + UnlockFunction + ","
        + "giveFacilites:" + Luban.StringUtil.CollectionToString(GiveFacilites) + ","
        + "reputation:" + Reputation + ","
        + "cofeeFeatureReduce:" + Luban.StringUtil.CollectionToString(CofeeFeatureReduce) + ","
        + "cleanFeatureReduce:" + Luban.StringUtil.CollectionToString(CleanFeatureReduce) + ","
        + "aestheticsFeatureReduce:" + Luban.StringUtil.CollectionToString(AestheticsFeatureReduce) + ","
        + "}";
    }
}

}
