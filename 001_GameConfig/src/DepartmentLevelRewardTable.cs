/*
 * Reads a count-prefixed sequence of department level reward rows into a list in file order.
 * Unlike the other tables it builds no dictionary, so callers must scan DataList to find a row by
 * map or level.
 */
using Luban;

namespace GameConfig
{
public class DepartmentLevelRewardTable
{
    private readonly System.Collections.Generic.List<DepartmentLevelRewardConfig> _dataList;

    public DepartmentLevelRewardTable(ByteBuf _buf) 
    {
        _dataList = new System.Collections.Generic.List<DepartmentLevelRewardConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            DepartmentLevelRewardConfig _v;
            _v = DepartmentLevelRewardConfig.DeserializeDepartmentLevelRewardConfig(_buf);
            _dataList.Add(_v);
        }
    }
    public System.Collections.Generic.List<DepartmentLevelRewardConfig> DataList => _dataList;

    public void ResolveRef(Tables tables)
    {
        foreach (var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
