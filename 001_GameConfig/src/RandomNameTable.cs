/*
 * Reads all RandomNameConfig rows from a ByteBuf into a list kept in file order and into a
 * dictionary keyed by Id. GetOrDefault, Get and the indexer consult that dictionary.
 */
using Luban;
using System.Collections.Generic;

namespace GameConfig
{
public class RandomNameTable
{
    public RandomNameTable(ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, RandomNameConfig>();
        _dataList = new System.Collections.Generic.List<RandomNameConfig>();
        
        // Loops as many times as the leading size, so zero rows gives empty collections.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            var _v = GameConfig.RandomNameConfig.DeserializeRandomNameConfig(_buf);
            _dataList.Add(_v);
            // A repeated Id makes Dictionary.Add throw, which stops the constructor.
            _dataMap.Add(_v.Id, _v);
        }
    }

    private readonly System.Collections.Generic.Dictionary<int, GameConfig.RandomNameConfig> _dataMap;
    private readonly System.Collections.Generic.List<GameConfig.RandomNameConfig> _dataList;
    
    public System.Collections.Generic.Dictionary<int, GameConfig.RandomNameConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<GameConfig.RandomNameConfig> DataList => _dataList;

    /// <summary>
    /// Returns null on a miss, whereas Get and this[] throw KeyNotFoundException instead.
    /// </summary>
    public GameConfig.RandomNameConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.RandomNameConfig Get(int key) => _dataMap[key];
    public GameConfig.RandomNameConfig this[int key] => _dataMap[key];
    
    public void ResolveRef(Tables tables)
    {
        foreach(var v in _dataList)
        {
            v.ResolveRef(tables);
        }
    }
}
}
