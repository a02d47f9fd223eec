/*
 * Loads LocalizationConfig rows from a Luban buffer into a list in file order and into a
 * dictionary keyed by the row's string Key, and exposes both. Rows are looked up by that key.
 * ResolveRef forwards the Tables object to each row, and each row's ResolveRef is empty.
 */
using System.Collections.Generic;

namespace GameConfig
{
public class LocalizationConfigTable
{
    private readonly System.Collections.Generic.Dictionary<string, LocalizationConfig> _dataMap;
    private readonly System.Collections.Generic.List<LocalizationConfig> _dataList;
    
    public LocalizationConfigTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<string, LocalizationConfig>();
        _dataList = new System.Collections.Generic.List<LocalizationConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            LocalizationConfig _v;
            _v = LocalizationConfig.DeserializeLocalizationConfig(_buf);
            _dataList.Add(_v);
            // A repeated Key makes Dictionary.Add throw ArgumentException, which aborts
            // construction of the whole table.
            _dataMap.Add(_v.Key, _v);
        }
    }

    public System.Collections.Generic.Dictionary<string, LocalizationConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<LocalizationConfig> DataList => _dataList;

    /// <summary>
    /// Returns null when the key is absent. A null key makes TryGetValue throw
    /// ArgumentNullException instead of returning null.
    /// </summary>
    public LocalizationConfig GetOrDefault(string key)
    {
        _dataMap.TryGetValue(key, out var v);
        return v;
    }
    /// <summary>
    /// Get and the indexer throw KeyNotFoundException for a missing key, so use GetOrDefault when a
    /// text may not exist.
    /// </summary>
    public LocalizationConfig Get(string key) => _dataMap[key];
    public LocalizationConfig this[string key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
