/*
 * Loads every ZoneBaseInfoConfig row from a buffer into a list, in file order, and into a
 * dictionary keyed by Id, and offers lookups by Id.
 */
namespace GameConfig
{
using System.Collections.Generic;

public partial class ZoneBaseInfoConfigTable
{
    private readonly Dictionary<int, ZoneBaseInfoConfig> _dataMap;
    private readonly List<ZoneBaseInfoConfig> _dataList;
    
    public ZoneBaseInfoConfigTable(Luban.ByteBuf _buf)
    {
        _dataMap = new Dictionary<int, ZoneBaseInfoConfig>();
        _dataList = new List<ZoneBaseInfoConfig>();
        
        // ReadSize gives the row count; a count of 0 or less leaves both collections empty.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            ZoneBaseInfoConfig _v;
            _v = GameConfig.ZoneBaseInfoConfig.DeserializeZoneBaseInfoConfig(_buf);
            _dataList.Add(_v);
            // Dictionary.Add throws ArgumentException on a repeated Id, so loading stops at the
            // first duplicate.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public Dictionary<int, ZoneBaseInfoConfig> DataMap => _dataMap;
    public List<ZoneBaseInfoConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for a missing Id, whereas Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public ZoneBaseInfoConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public ZoneBaseInfoConfig Get(int key) => _dataMap[key];
    public ZoneBaseInfoConfig this[int key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}

}
