/*
 * Loads ModdConfig rows into a list and into a dictionary keyed by their MoodType Id, so each mood
 * value maps to at most one row. Lookups take the enum value directly. ResolveRef forwards the
 * Tables object to the rows, whose own ResolveRef is empty.
 */
using System.Collections.Generic;

namespace GameConfig
{
public class MoodTable
{
    private readonly System.Collections.Generic.Dictionary<MoodType, ModdConfig> _dataMap;
    private readonly System.Collections.Generic.List<ModdConfig> _dataList;
    
    public MoodTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<MoodType, ModdConfig>();
        _dataList = new System.Collections.Generic.List<ModdConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            ModdConfig _v;
            _v = ModdConfig.DeserializeModdConfig(_buf);
            _dataList.Add(_v);
            // Two rows with the same MoodType make Add throw ArgumentException, including
            // undefined values cast from the same int.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<MoodType, ModdConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<ModdConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for a mood with no row; Get and the indexer throw KeyNotFoundException instead.
    /// </summary>
    public ModdConfig GetOrDefault(MoodType key)
    {
        _dataMap.TryGetValue(key, out var v);
        return v;
    }
    public ModdConfig Get(MoodType key) => _dataMap[key];
    public ModdConfig this[MoodType key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
