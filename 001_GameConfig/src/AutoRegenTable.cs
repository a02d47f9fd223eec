/*
 * Loads auto-regeneration rows from a count-prefixed buffer. Rows are kept in a list in file order
 * and in a dictionary keyed by AutoRegenType. ResolveRef forwards to each row.
 */
using Luban;

namespace GameConfig
{
public class AutoRegenTable
{
    private readonly System.Collections.Generic.Dictionary<AutoRegenType, AutoRegenConfig> _dataMap;
    private readonly System.Collections.Generic.List<AutoRegenConfig> _dataList;

    public AutoRegenTable(ByteBuf _buf) 
    {
        _dataMap = new System.Collections.Generic.Dictionary<AutoRegenType, AutoRegenConfig>();
        _dataList = new System.Collections.Generic.List<AutoRegenConfig>();
        
        // ReadSize gives the row count; a count of zero leaves both collections empty, and each
        // pass consumes one full row from the buffer.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            AutoRegenConfig _v;
            _v = AutoRegenConfig.DeserializeAutoRegenConfig(_buf);
            _dataList.Add(_v);
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<AutoRegenType, AutoRegenConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<AutoRegenConfig> DataList => _dataList;

    /// <summary>
    /// Returns null on a miss; Get and the indexer throw KeyNotFoundException instead.
    /// </summary>
    public AutoRegenConfig GetOrDefault(AutoRegenType key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public AutoRegenConfig Get(AutoRegenType key) => _dataMap[key];
    public AutoRegenConfig this[AutoRegenType key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach (var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
