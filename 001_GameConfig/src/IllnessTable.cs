/*
 * Loads every IllnessConfig row into a list kept in file order and into a dictionary keyed by Id.
 * ResolveRef walks the list so that each illness can resolve its nested beans.
 */
namespace GameConfig
{

using System.Collections.Generic;

public class IllnessTable
{
    private readonly Dictionary<int, GameConfig.IllnessConfig> _dataMap;
    private readonly List<GameConfig.IllnessConfig> _dataList;
    
    public IllnessTable(Luban.ByteBuf _buf)
    {
        _dataMap = new Dictionary<int, GameConfig.IllnessConfig>();
        _dataList = new List<GameConfig.IllnessConfig>();
        
        // Reads a count and then that many records. Each record consumes a variable number of
        // bytes, so the records must be read strictly in sequence.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            GameConfig.IllnessConfig _v;
            _v = GameConfig.IllnessConfig.DeserializeIllnessConfig(_buf);
            _dataList.Add(_v);
            // A repeated illness Id makes Dictionary.Add throw ArgumentException.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public Dictionary<int, GameConfig.IllnessConfig> DataMap => _dataMap;
    public List<GameConfig.IllnessConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for an unknown Id, where Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public GameConfig.IllnessConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.IllnessConfig Get(int key) => _dataMap[key];
    public GameConfig.IllnessConfig this[int key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}

}
