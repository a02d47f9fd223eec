/*
 * Loads every IllnessProficiencyTypeConfig row into a list and into a dictionary keyed by the
 * IllnessProficiencyType enum. GetOrDefault, Get and the indexer all look up through that
 * dictionary.
 */
namespace GameConfig
{

using System.Collections.Generic;

public class IllnessProficiencyTypeTable
{
    /// <summary>
    /// Because the key is the enum, a row whose int has no named member is still stored under that
    /// cast value and can be looked up with it.
    /// </summary>
    private readonly Dictionary<GameConfig.IllnessProficiencyType, GameConfig.IllnessProficiencyTypeConfig> _dataMap;
    private readonly List<GameConfig.IllnessProficiencyTypeConfig> _dataList;
    
    public IllnessProficiencyTypeTable(Luban.ByteBuf _buf)
    {
        _dataMap = new Dictionary<GameConfig.IllnessProficiencyType, GameConfig.IllnessProficiencyTypeConfig>();
        _dataList = new List<GameConfig.IllnessProficiencyTypeConfig>();
        
        // Reads a count and then that many records in sequence. A count of 0 or less gives empty
        // collections.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            GameConfig.IllnessProficiencyTypeConfig _v;
            _v = GameConfig.IllnessProficiencyTypeConfig.DeserializeIllnessProficiencyTypeConfig(_buf);
            _dataList.Add(_v);
            // Two rows with the same enum value make Dictionary.Add throw ArgumentException.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public Dictionary<GameConfig.IllnessProficiencyType, GameConfig.IllnessProficiencyTypeConfig> DataMap => _dataMap;
    public List<GameConfig.IllnessProficiencyTypeConfig> DataList => _dataList;

    /// <summary>
    /// Returns null when the enum value has no row, while Get and the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public GameConfig.IllnessProficiencyTypeConfig GetOrDefault(GameConfig.IllnessProficiencyType key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.IllnessProficiencyTypeConfig Get(GameConfig.IllnessProficiencyType key) => _dataMap[key];
    public GameConfig.IllnessProficiencyTypeConfig this[GameConfig.IllnessProficiencyType key] => _dataMap[key];

    /// <summary>
    /// Each row's ResolveRef has an empty body, so this loop has no effect on the data.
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
