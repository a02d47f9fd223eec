/*
 * Reads NeighborhoodUnlockLevelRewardConfig rows into a list, then builds a dictionary keyed by
 * (Level, MapID), so there is at most one row per level of each map. Get returns null when no row
 * matches. ResolveRef forwards the Tables object to every row so their nested lists get resolved.
 */
using System;
using System.Collections.Generic;

namespace GameConfig
{
public class NeighborhoodUnlockLevelRewardTable
{
    private readonly System.Collections.Generic.List<NeighborhoodUnlockLevelRewardConfig> _dataList;
    private System.Collections.Generic.Dictionary<(System.Int32,System.Int32), NeighborhoodUnlockLevelRewardConfig> _dataMapUnion;
    
    public NeighborhoodUnlockLevelRewardTable(Luban.ByteBuf _buf)
    {
        _dataList = new System.Collections.Generic.List<NeighborhoodUnlockLevelRewardConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            NeighborhoodUnlockLevelRewardConfig _v;
            _v = NeighborhoodUnlockLevelRewardConfig.DeserializeNeighborhoodUnlockLevelRewardConfig(_buf);
            _dataList.Add(_v);
        }
        _dataMapUnion = new System.Collections.Generic.Dictionary<(System.Int32,System.Int32), NeighborhoodUnlockLevelRewardConfig>();
        foreach(var _v in _dataList)
        {
            // A repeated (Level, MapID) pair throws ArgumentException. For example, level 3 may
            // appear for map 1 and for map 2, but only once for each.
            _dataMapUnion.Add((_v.Level, _v.MapID), _v);
        }
    }

    public System.Collections.Generic.List<NeighborhoodUnlockLevelRewardConfig> DataList => _dataList;

    public NeighborhoodUnlockLevelRewardConfig Get(int level, int mapID)
    {
        // On a miss, such as a level with no configured row, TryGetValue leaves v null, and that
        // null is returned.
        _dataMapUnion.TryGetValue((level, mapID), out var v);
        return v;
    }

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
