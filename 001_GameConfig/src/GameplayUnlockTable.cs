/*
 * Loads every GameplayUnlockConfig row from a buffer. It keeps the rows both in file order in a
 * list and keyed by their GameplayFeatureType Id in a dictionary. Both collections share the same
 * record objects.
 */
namespace GameConfig
{

using System.Collections.Generic;

public class GameplayUnlockTable
{
    private readonly Dictionary<GameConfig.GameplayFeatureType, GameConfig.GameplayUnlockConfig> _dataMap;
    private readonly List<GameConfig.GameplayUnlockConfig> _dataList;
    
    public GameplayUnlockTable(Luban.ByteBuf _buf)
    {
        _dataMap = new Dictionary<GameConfig.GameplayFeatureType, GameConfig.GameplayUnlockConfig>();
        _dataList = new List<GameConfig.GameplayUnlockConfig>();
        
        // The count is read once, and then that many records are read back to back. A count of 0
        // or less leaves both collections empty.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            GameConfig.GameplayUnlockConfig _v;
            _v = GameConfig.GameplayUnlockConfig.DeserializeGameplayUnlockConfig(_buf);
            _dataList.Add(_v);
            // Dictionary.Add throws ArgumentException if two rows share an Id. The list has
            // already received the second row at that point, but the exception stops construction
            // of the table.
            _dataMap.Add(_v.Id, _v);
        }
    }

    /// <summary>
    /// These return the live collections rather than copies, so any change made through them is
    /// seen by every later lookup.
    /// </summary>
    public Dictionary<GameConfig.GameplayFeatureType, GameConfig.GameplayUnlockConfig> DataMap => _dataMap;
    public List<GameConfig.GameplayUnlockConfig> DataList => _dataList;

    /// <summary>
    /// GetOrDefault returns null for an absent key, while Get and the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public GameConfig.GameplayUnlockConfig GetOrDefault(GameConfig.GameplayFeatureType key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.GameplayUnlockConfig Get(GameConfig.GameplayFeatureType key) => _dataMap[key];
    public GameConfig.GameplayUnlockConfig this[GameConfig.GameplayFeatureType key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}

}
