/*
 * Loads zone instance rows from a count-prefixed ByteBuf into a list in file order and a
 * dictionary keyed by Id. GetZoneConfigByFunction searches the list by zone function instead of by
 * Id.
 */
using Luban;

namespace GameConfig
{
public class ZoneInstConfigTable
{
    private readonly System.Collections.Generic.Dictionary<int, ZoneInstConfig> _dataMap;
    private readonly System.Collections.Generic.List<ZoneInstConfig> _dataList;

    /// <summary>
    /// 根据枚举获取对应的区域配置
    /// </summary>
    /// <param name="zoneType"></param>
    /// <returns></returns>
    public ZoneInstConfig GetZoneConfigByFunction(ZoneFunctionType zoneType)
    {
        // Checks rows in file order and returns the first whose DefaultFunctions contains the
        // given type. If two zones share a function the earlier row wins; null means no row lists
        // it.
        for (int i = 0; i < _dataList.Count; i++)
        {
            if (_dataList[i].DefaultFunctions.Contains(zoneType))
            {
                return _dataList[i];
            }
        }
        return null;
    }
    public ZoneInstConfigTable(ByteBuf _buf) 
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, ZoneInstConfig>();
        _dataList = new System.Collections.Generic.List<ZoneInstConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            ZoneInstConfig _v;
            _v = ZoneInstConfig.DeserializeZoneInstConfig(_buf);
            _dataList.Add(_v);
            // Two rows with the same Id make Dictionary.Add throw during loading.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<int, ZoneInstConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<ZoneInstConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for a missing id; Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public ZoneInstConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public ZoneInstConfig Get(int key) => _dataMap[key];
    public ZoneInstConfig this[int key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach (var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
