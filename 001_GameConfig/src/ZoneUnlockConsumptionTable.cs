/*
 * Loads ZoneUnlockConsumptionConfig rows into a list, in file order, and into a dictionary keyed
 * by Id for lookup.
 */
namespace GameConfig
{
using System.Collections.Generic;

public partial class ZoneUnlockConsumptionTable
{
    private readonly Dictionary<int, ZoneUnlockConsumptionConfig> _dataMap;
    private readonly List<ZoneUnlockConsumptionConfig> _dataList;
    
    public ZoneUnlockConsumptionTable(Luban.ByteBuf _buf)
    {
        _dataMap = new Dictionary<int, ZoneUnlockConsumptionConfig>();
        _dataList = new List<ZoneUnlockConsumptionConfig>();
        
        // Each pass reads one full row, and the loop depends on the row constructor consuming
        // exactly its own four ints so that the next row starts at the right place.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            ZoneUnlockConsumptionConfig _v;
            _v = GameConfig.ZoneUnlockConsumptionConfig.DeserializeZoneUnlockConsumptionConfig(_buf);
            _dataList.Add(_v);
            // A repeated Id throws ArgumentException and ends the load, after that row has already
            // been appended to the list.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public Dictionary<int, ZoneUnlockConsumptionConfig> DataMap => _dataMap;
    public List<ZoneUnlockConsumptionConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for an absent Id; Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public ZoneUnlockConsumptionConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public ZoneUnlockConsumptionConfig Get(int key) => _dataMap[key];
    public ZoneUnlockConsumptionConfig this[int key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}

}
