/*
 * Loads SkillLevelConfig rows into a list, then indexes them by the pair (Id, Level), so one Id
 * can appear at many levels. Get reads that index.
 */
using Luban;
using System.Collections.Generic;

namespace GameConfig
{
public class SkillLevelTable
{
    public SkillLevelTable(ByteBuf _buf)
    {
        _dataList = new System.Collections.Generic.List<SkillLevelConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            var _v = GameConfig.SkillLevelConfig.DeserializeSkillLevelConfig(_buf);
            _dataList.Add(_v);
        }
        // The index is built only after all rows are read, and a repeated (Id, Level) pair makes
        // Dictionary.Add throw.
        _dataMapUnion = new System.Collections.Generic.Dictionary<(int, int), SkillLevelConfig>();
        foreach(var _v in _dataList)
        {
            _dataMapUnion.Add((_v.Id, _v.Level), _v);
        }
    }

    private readonly System.Collections.Generic.List<GameConfig.SkillLevelConfig> _dataList;
    private System.Collections.Generic.Dictionary<(int, int), GameConfig.SkillLevelConfig> _dataMapUnion;
    
    public System.Collections.Generic.List<GameConfig.SkillLevelConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for a missing pair, for example Get(3, 9) when skill 3 only has levels 1 to 5.
    /// </summary>
    public GameConfig.SkillLevelConfig Get(int id, int level) => _dataMapUnion.TryGetValue((id, level), out var v) ? v : null;

    public void ResolveRef(Tables tables)
    {
        foreach (var _v in _dataList){ _v.ResolveRef(tables); }
    }
}
}
