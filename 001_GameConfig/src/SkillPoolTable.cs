/*
 * Loads SkillPoolConfig rows into a list, then into a dictionary keyed by (Id, MapID), so the same
 * Id can carry a different pool for each MapID.
 */
using Luban;
using System.Collections.Generic;

namespace GameConfig
{
public class SkillPoolTable
{
    public SkillPoolTable(ByteBuf _buf)
    {
        _dataList = new System.Collections.Generic.List<SkillPoolConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            var _v = GameConfig.SkillPoolConfig.DeserializeSkillPoolConfig(_buf);
            _dataList.Add(_v);
        }
        _dataMapUnion = new System.Collections.Generic.Dictionary<(int, int), SkillPoolConfig>();
        foreach(var _v in _dataList)
        {
            // A repeated (Id, MapID) pair throws from Dictionary.Add, after every row has already
            // been read.
            _dataMapUnion.Add((_v.Id, _v.MapID), _v);
        }
    }

    private readonly System.Collections.Generic.List<GameConfig.SkillPoolConfig> _dataList;
    private System.Collections.Generic.Dictionary<(int, int), GameConfig.SkillPoolConfig> _dataMapUnion;
    
    public System.Collections.Generic.List<GameConfig.SkillPoolConfig> DataList => _dataList;

    /// <summary>
    /// Returns null when the pair is absent rather than throwing an exception.
    /// </summary>
    public GameConfig.SkillPoolConfig Get(int id, int mapID) => _dataMapUnion.TryGetValue((id, mapID), out var v) ? v : null;

    public void ResolveRef(Tables tables)
    {
        foreach (var _v in _dataList){ _v.ResolveRef(tables); }
    }
}
}
