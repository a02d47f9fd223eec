/*
 * Loads MissionConfig rows into a list, then indexes them by the composite key (Id, MapID), so the
 * same mission id can appear once per map. Get is the only lookup, and it returns null on a miss
 * instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace GameConfig
{
public class MissionTable
{
    private readonly System.Collections.Generic.List<MissionConfig> _dataList;
    private System.Collections.Generic.Dictionary<(System.Int32,System.Int32), MissionConfig> _dataMapUnion;
    
    public MissionTable(Luban.ByteBuf _buf)
    {
        _dataList = new System.Collections.Generic.List<MissionConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            MissionConfig _v;
            _v = MissionConfig.DeserializeMissionConfig(_buf);
            _dataList.Add(_v);
        }
        // The index is built in a second pass after every row is read. A repeated pair makes Add
        // throw ArgumentException: rows (7, 1) and (7, 1) fail, while (7, 1) and (7, 2) coexist.
        _dataMapUnion = new System.Collections.Generic.Dictionary<(System.Int32,System.Int32), MissionConfig>();
        foreach(var _v in _dataList)
        {
            _dataMapUnion.Add((_v.Id, _v.MapID), _v);
        }
    }

    public System.Collections.Generic.List<MissionConfig> DataList => _dataList;

    public MissionConfig Get(int id, int mapID)
    {
        _dataMapUnion.TryGetValue((id, mapID), out var v);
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
