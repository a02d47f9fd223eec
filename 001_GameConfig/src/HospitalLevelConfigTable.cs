/*
 * Loads every HospitalLevelConfig row from a buffer into a list kept in file order and into a
 * dictionary keyed by Level. Lookups use the dictionary, and ResolveRef walks the list.
 */
namespace GameConfig
{

using System.Collections.Generic;

public class HospitalLevelConfigTable
{
    private readonly Dictionary<int, GameConfig.HospitalLevelConfig> _dataMap;
    private readonly List<GameConfig.HospitalLevelConfig> _dataList;
    
    public HospitalLevelConfigTable(Luban.ByteBuf _buf)
    {
        _dataMap = new Dictionary<int, GameConfig.HospitalLevelConfig>();
        _dataList = new List<GameConfig.HospitalLevelConfig>();
        
        // Reads a count and then that many records in sequence. A count of 0 or less gives empty
        // collections.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            GameConfig.HospitalLevelConfig _v;
            _v = GameConfig.HospitalLevelConfig.DeserializeHospitalLevelConfig(_buf);
            _dataList.Add(_v);
            // The key is Level, not a separate Id. Two rows with the same Level make
            // Dictionary.Add throw ArgumentException.
            _dataMap.Add(_v.Level, _v);
        }
    }

    public Dictionary<int, GameConfig.HospitalLevelConfig> DataMap => _dataMap;
    public List<GameConfig.HospitalLevelConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for an unknown level, where Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public GameConfig.HospitalLevelConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.HospitalLevelConfig Get(int key) => _dataMap[key];
    public GameConfig.HospitalLevelConfig this[int key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}

}
