/*
 * Builds a lookup of attribute rows from a buffer. A count prefix is read first, then that many
 * rows are decoded in sequence. Each row is stored both in load order and keyed by its
 * AttributeType id.
 */
using Luban;

namespace GameConfig
{
public class AttributeInfoTable
{
    private readonly System.Collections.Generic.Dictionary<AttributeType, AttributeConfig> _dataMap;
    private readonly System.Collections.Generic.List<AttributeConfig> _dataList;

    public AttributeInfoTable(ByteBuf _buf) 
    {
        _dataMap = new System.Collections.Generic.Dictionary<AttributeType, AttributeConfig>();
        _dataList = new System.Collections.Generic.List<AttributeConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            AttributeConfig _v;
            _v = AttributeConfig.DeserializeAttributeConfig(_buf);
            _dataList.Add(_v);
            // Dictionary.Add throws ArgumentException if two rows share an Id, so a duplicate
            // aborts loading the table.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<AttributeType, AttributeConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<AttributeConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for a missing key, whereas Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public AttributeConfig GetOrDefault(AttributeType key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public AttributeConfig Get(AttributeType key) => _dataMap[key];
    public AttributeConfig this[AttributeType key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach (var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
