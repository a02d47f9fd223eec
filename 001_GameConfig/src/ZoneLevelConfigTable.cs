/*
 * Loads ZoneLevelConfig rows into a list and then indexes them by the pair (Id, Level), so one Id
 * can have a row for each level.
 */
namespace GameConfig
{
using System.Collections.Generic;

public partial class ZoneLevelConfigTable
{
    private readonly List<ZoneLevelConfig> _dataList;
    
    private Dictionary<(int,int), ZoneLevelConfig> _dataMapUnion;
    
    public ZoneLevelConfigTable(Luban.ByteBuf _buf)
    {
        _dataList = new List<ZoneLevelConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            ZoneLevelConfig _v;
            _v = GameConfig.ZoneLevelConfig.DeserializeZoneLevelConfig(_buf);
            _dataList.Add(_v);
        }
        // The index is built only after every row is read, and a repeated (Id, Level) pair makes
        // Dictionary.Add throw.
        _dataMapUnion = new Dictionary<(int,int), ZoneLevelConfig>();
        foreach(var _v in _dataList)
        {
            _dataMapUnion.Add((_v.Id, _v.Level), _v);
        }
    }

    public List<ZoneLevelConfig> DataList => _dataList;

    /// <summary>
    /// Unlike the Get of ZoneBaseInfoConfigTable, this returns null on a miss; for example, Get(3,
    /// 2) with no row for Id 3 at level 2 gives null.
    /// </summary>
    public ZoneLevelConfig Get(int id, int level) => _dataMapUnion.TryGetValue((id, level), out var v) ? v : null;

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}

}
