/*
 * Loads SkillConfig rows from a ByteBuf into a list kept in file order and into a dictionary keyed
 * by Id. GetOrDefault, Get and the indexer use that dictionary.
 */
using Luban;
using System.Collections.Generic;

namespace GameConfig
{
public class SkillTable
{
    public SkillTable(ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, SkillConfig>();
        _dataList = new System.Collections.Generic.List<SkillConfig>();
        
        // The leading size sets how many rows follow, and each row has a variable length because
        // of its strings and list.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            var _v = GameConfig.SkillConfig.DeserializeSkillConfig(_buf);
            _dataList.Add(_v);
            // Each skill Id must be unique, or Dictionary.Add throws.
            _dataMap.Add(_v.Id, _v);
        }
    }

    private readonly System.Collections.Generic.Dictionary<int, GameConfig.SkillConfig> _dataMap;
    private readonly System.Collections.Generic.List<GameConfig.SkillConfig> _dataList;
    
    public System.Collections.Generic.Dictionary<int, GameConfig.SkillConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<GameConfig.SkillConfig> DataList => _dataList;

    /// <summary>
    /// Returns null on a missing Id, whereas Get and this[] throw KeyNotFoundException.
    /// </summary>
    public GameConfig.SkillConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.SkillConfig Get(int key) => _dataMap[key];
    public GameConfig.SkillConfig this[int key] => _dataMap[key];
    
    public void ResolveRef(Tables tables)
    {
        foreach(var v in _dataList)
        {
            v.ResolveRef(tables);
        }
    }
}
}
