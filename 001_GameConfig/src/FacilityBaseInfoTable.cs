/*
 * Holds facility rows loaded from a count-prefixed ByteBuf in a list, then indexes them by the
 * (Id, Level) pair. GetByFacilityType scans the list instead of using that index.
 */
using Luban;

namespace GameConfig
{
public class FacilityBaseInfoTable
{
    private readonly System.Collections.Generic.List<FacilityBaseInfoConfig> _dataList;
    /// <summary>
    /// The (Id, Level) key lets one Id have a separate row per level; the map is filled only after
    /// every row is in _dataList.
    /// </summary>
    private System.Collections.Generic.Dictionary<(int, int), FacilityBaseInfoConfig> _dataMapUnion;
    
    /// <summary>
    /// 根据FacilityType获取对应的设施配置
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public FacilityBaseInfoConfig GetByFacilityType(FacilityType type)
    {
        // Scans in file order and returns the first row with a matching FacilityType, or null when
        // none matches; later rows of the same type are never returned.
        for (int i = 0; i < _dataList.Count; i++)
        {
            if (_dataList[i].FacilityType == type)
            {
                return _dataList[i];
            }
        }
        return null;
    }
    public FacilityBaseInfoTable(ByteBuf _buf) 
    {
        _dataList = new System.Collections.Generic.List<FacilityBaseInfoConfig>();
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            FacilityBaseInfoConfig _v;
            _v = FacilityBaseInfoConfig.DeserializeFacilityBaseInfoConfig(_buf);
            _dataList.Add(_v);
        }
        _dataMapUnion = new System.Collections.Generic.Dictionary<(int, int), FacilityBaseInfoConfig>();
        foreach(var _v in _dataList)
        {
            // A repeated (Id, Level) pair makes Add throw and aborts loading.
            _dataMapUnion.Add((_v.Id, _v.Level), _v);
        }
    }

    public System.Collections.Generic.List<FacilityBaseInfoConfig> DataList => _dataList;

    /// <summary>
    /// Unlike Get in the other tables, this returns null on a miss, so Get(3, 2) with no such row
    /// gives null.
    /// </summary>
    public FacilityBaseInfoConfig Get(int id, int level) => _dataMapUnion.TryGetValue((id, level), out var v) ? v : null;

    public void ResolveRef(Tables tables)
    {
        foreach (var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
