/*
 * Loads ItemConfig rows from a Luban buffer into two collections that share the same instances: a
 * list in file order and a dictionary keyed by each row's int Id. Lookups go through that
 * dictionary, and ResolveRef passes the Tables object to every row in list order.
 */
using System.Collections.Generic;

namespace GameConfig
{
public class ItemConfigTable
{
    private readonly System.Collections.Generic.Dictionary<int, ItemConfig> _dataMap;
    private readonly System.Collections.Generic.List<ItemConfig> _dataList;
    
    public ItemConfigTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, ItemConfig>();
        _dataList = new System.Collections.Generic.List<ItemConfig>();
        
        // ReadSize gives the row count, and each pass deserializes one row. A count of 0 leaves
        // both collections empty but not null.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            ItemConfig _v;
            _v = ItemConfig.DeserializeItemConfig(_buf);
            _dataList.Add(_v);
            // Dictionary.Add throws ArgumentException when two rows share an Id, so a duplicate id
            // aborts the whole table instead of one row replacing the other.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<int, ItemConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<ItemConfig> DataList => _dataList;

    public ItemConfig GetOrDefault(int key)
    {
        // On a miss TryGetValue leaves v as null, so callers get null. Get and the indexer below
        // throw KeyNotFoundException for the same key.
        _dataMap.TryGetValue(key, out var v);
        return v;
    }
    public ItemConfig Get(int key) => _dataMap[key];
    public ItemConfig this[int key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
