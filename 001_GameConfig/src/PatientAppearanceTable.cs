/*
 * Loads PatientAppearanceConfig rows from a Luban buffer into a list in file order and a
 * dictionary keyed by Id, both holding the same instances. GetOrDefault, Get and the indexer look
 * rows up by that Id, and ResolveRef forwards the Tables object to each row.
 */
using System.Collections.Generic;

namespace GameConfig
{
public class PatientAppearanceTable
{
    private readonly System.Collections.Generic.Dictionary<int, PatientAppearanceConfig> _dataMap;
    private readonly System.Collections.Generic.List<PatientAppearanceConfig> _dataList;
    
    public PatientAppearanceTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, PatientAppearanceConfig>();
        _dataList = new System.Collections.Generic.List<PatientAppearanceConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            PatientAppearanceConfig _v;
            _v = PatientAppearanceConfig.DeserializePatientAppearanceConfig(_buf);
            _dataList.Add(_v);
            // A duplicate Id makes Dictionary.Add throw ArgumentException and aborts the table
            // load.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<int, PatientAppearanceConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<PatientAppearanceConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for an unknown id, where Get and the indexer throw KeyNotFoundException for the
    /// same id.
    /// </summary>
    public PatientAppearanceConfig GetOrDefault(int key)
    {
        _dataMap.TryGetValue(key, out var v);
        return v;
    }
    public PatientAppearanceConfig Get(int key) => _dataMap[key];
    public PatientAppearanceConfig this[int key] => _dataMap[key];

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
