/*
 * Loads cycle event rows from a count-prefixed ByteBuf. Rows go into a list that keeps file order
 * and into a dictionary keyed by the integer Id for direct lookup.
 */
using Luban;

namespace GameConfig
{
public class CycleEventTable
{
    private readonly System.Collections.Generic.Dictionary<int, CycleEventConfig> _dataMap;
    private readonly System.Collections.Generic.List<CycleEventConfig> _dataList;

    public CycleEventTable(ByteBuf _buf) 
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, CycleEventConfig>();
        _dataList = new System.Collections.Generic.List<CycleEventConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            CycleEventConfig _v;
            _v = CycleEventConfig.DeserializeCycleEventConfig(_buf);
            _dataList.Add(_v);
            // A repeated Id makes Dictionary.Add throw, so loading fails on the first duplicate.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<int, CycleEventConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<CycleEventConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for an unknown id; Get and this[] throw instead.
    /// </summary>
    public CycleEventConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public CycleEventConfig Get(int key) => _dataMap[key];
    public CycleEventConfig this[int key] => _dataMap[key];

    /// <summary>
    /// Has no effect for these rows, because CycleEventConfig.ResolveRef is empty.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        foreach (var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
