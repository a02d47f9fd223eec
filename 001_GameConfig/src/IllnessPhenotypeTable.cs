/*
 * Loads every IllnessPhenotypeConfig row into a list kept in file order and into a dictionary
 * keyed by Id, with both sharing the same objects.
 */
namespace GameConfig
{

using System.Collections.Generic;

public class IllnessPhenotypeTable
{
    private readonly Dictionary<int, GameConfig.IllnessPhenotypeConfig> _dataMap;
    private readonly List<GameConfig.IllnessPhenotypeConfig> _dataList;
    
    public IllnessPhenotypeTable(Luban.ByteBuf _buf)
    {
        _dataMap = new Dictionary<int, GameConfig.IllnessPhenotypeConfig>();
        _dataList = new List<GameConfig.IllnessPhenotypeConfig>();
        
        // Reads the record count and then that many records. A count of 0 or less leaves both
        // collections empty.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            GameConfig.IllnessPhenotypeConfig _v;
            _v = GameConfig.IllnessPhenotypeConfig.DeserializeIllnessPhenotypeConfig(_buf);
            _dataList.Add(_v);
            // A repeated Id makes Dictionary.Add throw ArgumentException, which stops construction
            // of the table.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public Dictionary<int, GameConfig.IllnessPhenotypeConfig> DataMap => _dataMap;
    public List<GameConfig.IllnessPhenotypeConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for an unknown Id, where Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public GameConfig.IllnessPhenotypeConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.IllnessPhenotypeConfig Get(int key) => _dataMap[key];
    public GameConfig.IllnessPhenotypeConfig this[int key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}

}
