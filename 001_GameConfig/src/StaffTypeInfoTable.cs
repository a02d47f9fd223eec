/*
 * Loads every StaffTypeInfoConfig row from one buffer into a list kept in file order and into a
 * dictionary keyed by StaffType, and serves lookups from the dictionary.
 */
namespace GameConfig
{
public class StaffTypeInfoTable
{
    private readonly System.Collections.Generic.Dictionary<StaffType, StaffTypeInfoConfig> _dataMap;
    private readonly System.Collections.Generic.List<StaffTypeInfoConfig> _dataList;
    
    public StaffTypeInfoTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<StaffType, StaffTypeInfoConfig>();
        _dataList = new System.Collections.Generic.List<StaffTypeInfoConfig>();
        
        // The leading size gives the row count. A count of zero or less leaves both collections
        // empty.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            StaffTypeInfoConfig _v;
            _v = StaffTypeInfoConfig.DeserializeStaffTypeInfoConfig(_buf);
            _dataList.Add(_v);
            // A second row with the same Id makes Dictionary.Add throw, after that row has already
            // been added to the list.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<StaffType, StaffTypeInfoConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<StaffTypeInfoConfig> DataList => _dataList;

    /// <summary>
    /// GetOrDefault returns null for an absent key, while Get and the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public StaffTypeInfoConfig GetOrDefault(StaffType key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public StaffTypeInfoConfig Get(StaffType key) => _dataMap[key];
    public StaffTypeInfoConfig this[StaffType key] => _dataMap[key];

    public  void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
