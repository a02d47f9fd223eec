/*
 * Builds a table of Map rows from a Luban buffer, keeping them in file order in a list and by
 * their int Id in a dictionary. Lookups use that Id, and ResolveRef passes the Tables object on to
 * each row.
 */
using System.Collections.Generic;

namespace GameConfig
{
public class MapConfigTable
{
    private readonly System.Collections.Generic.Dictionary<int, Map> _dataMap;
    private readonly System.Collections.Generic.List<Map> _dataList;
    
    public MapConfigTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, Map>();
        _dataList = new System.Collections.Generic.List<Map>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            Map _v;
            _v = Map.DeserializeMap(_buf);
            _dataList.Add(_v);
            // The row is already in the list when Add runs, but a duplicate Id still throws out of
            // the constructor, so the table is never returned.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<int, Map> DataMap => _dataMap;
    public System.Collections.Generic.List<Map> DataList => _dataList;

    /// <summary>
    /// Yields null for an unknown id, while Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public Map GetOrDefault(int key)
    {
        _dataMap.TryGetValue(key, out var v);
        return v;
    }
    public Map Get(int key) => _dataMap[key];
    public Map this[int key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
