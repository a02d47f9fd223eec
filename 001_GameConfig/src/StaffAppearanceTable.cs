/*
 * Reads every StaffAppearanceConfig row from a ByteBuf into a list kept in file order and into a
 * dictionary keyed by Id. The lookup members consult the dictionary, and ResolveRef walks the
 * list.
 */
using Luban;
using System.Collections.Generic;

namespace GameConfig
{
public class StaffAppearanceTable
{
    public StaffAppearanceTable(ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, StaffAppearanceConfig>();
        _dataList = new System.Collections.Generic.List<StaffAppearanceConfig>();
        
        // Runs once per row given by the leading size, so a size of zero leaves both collections
        // empty.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            var _v = GameConfig.StaffAppearanceConfig.DeserializeStaffAppearanceConfig(_buf);
            _dataList.Add(_v);
            // Dictionary.Add throws ArgumentException if two rows share an Id.
            _dataMap.Add(_v.Id, _v);
        }
    }

    private readonly System.Collections.Generic.Dictionary<int, GameConfig.StaffAppearanceConfig> _dataMap;
    private readonly System.Collections.Generic.List<GameConfig.StaffAppearanceConfig> _dataList;
    
    public System.Collections.Generic.Dictionary<int, GameConfig.StaffAppearanceConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<GameConfig.StaffAppearanceConfig> DataList => _dataList;

    /// <summary>
    /// Returns null on a miss, whereas Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public GameConfig.StaffAppearanceConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.StaffAppearanceConfig Get(int key) => _dataMap[key];
    public GameConfig.StaffAppearanceConfig this[int key] => _dataMap[key];
    
    public void ResolveRef(Tables tables)
    {
        foreach(var v in _dataList)
        {
            v.ResolveRef(tables);
        }
    }
}
}
