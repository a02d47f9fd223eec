/*
 * Loads ZoneFunctionTypeConfig rows into a list, in file order, and into a dictionary keyed by
 * their ZoneFunctionType Id.
 */
namespace GameConfig
{
using System.Collections.Generic;

public partial class ZoneFunctionTypeTable
{
    private readonly Dictionary<GameConfig.ZoneFunctionType, ZoneFunctionTypeConfig> _dataMap;
    private readonly List<ZoneFunctionTypeConfig> _dataList;
    
    public ZoneFunctionTypeTable(Luban.ByteBuf _buf)
    {
        _dataMap = new Dictionary<GameConfig.ZoneFunctionType, ZoneFunctionTypeConfig>();
        _dataList = new List<ZoneFunctionTypeConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            ZoneFunctionTypeConfig _v;
            _v = GameConfig.ZoneFunctionTypeConfig.DeserializeZoneFunctionTypeConfig(_buf);
            _dataList.Add(_v);
            // Two rows with the same enum value throw ArgumentException here, while a value
            // outside the enum's named members is still accepted as a key.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public Dictionary<GameConfig.ZoneFunctionType, ZoneFunctionTypeConfig> DataMap => _dataMap;
    public List<ZoneFunctionTypeConfig> DataList => _dataList;

    /// <summary>
    /// Returns null when the function has no row; Get and the indexer throw KeyNotFoundException
    /// instead.
    /// </summary>
    public ZoneFunctionTypeConfig GetOrDefault(GameConfig.ZoneFunctionType key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public ZoneFunctionTypeConfig Get(GameConfig.ZoneFunctionType key) => _dataMap[key];
    public ZoneFunctionTypeConfig this[GameConfig.ZoneFunctionType key] => _dataMap[key];

    /// <summary>
    /// Forwards the tables to each row in list order; each row's ResolveRef is empty.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}

}
