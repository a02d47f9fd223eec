/*
 * Loads StaffTrainingInfoConfig rows into a list, then into a dictionary keyed by (Id, Level), so
 * one Id can have a row for each level. Get reads that dictionary.
 */
using Luban;
using System.Collections.Generic;

namespace GameConfig
{
public class StaffTrainingInfoTable
{
    public StaffTrainingInfoTable(ByteBuf _buf)
    {
        _dataList = new System.Collections.Generic.List<StaffTrainingInfoConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            var _v = GameConfig.StaffTrainingInfoConfig.DeserializeStaffTrainingInfoConfig(_buf);
            _dataList.Add(_v);
        }
        _dataMapUnion = new System.Collections.Generic.Dictionary<(int, int), StaffTrainingInfoConfig>();
        foreach(var _v in _dataList)
        {
            // A duplicate (Id, Level) pair makes Dictionary.Add throw, after all rows are already
            // in the list.
            _dataMapUnion.Add((_v.Id, _v.Level), _v);
        }
    }

    private readonly System.Collections.Generic.List<GameConfig.StaffTrainingInfoConfig> _dataList;
    private System.Collections.Generic.Dictionary<(int, int), GameConfig.StaffTrainingInfoConfig> _dataMapUnion;
    
    public System.Collections.Generic.List<GameConfig.StaffTrainingInfoConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for a missing pair, for example Get(2, 0) when the levels for Id 2 start at 1.
    /// </summary>
    public GameConfig.StaffTrainingInfoConfig Get(int id, int level) => _dataMapUnion.TryGetValue((id, level), out var v) ? v : null;

    public void ResolveRef(Tables tables)
    {
        foreach (var _v in _dataList){ _v.ResolveRef(tables); }
    }
}
}
