/*
 * Reads a count of FacilityInstConfig records from a buffer, keeping them in a list in read order
 * and in a dictionary keyed by int Id; ResolveRef walks the list so each record can pass the
 * tables object to its unlock conditions.
 */
namespace GameConfig
{
public class FacilityInstConfigTable
{
    private readonly System.Collections.Generic.Dictionary<int, GameConfig.FacilityInstConfig> _dataMap;
    private readonly System.Collections.Generic.List<GameConfig.FacilityInstConfig> _dataList;
    
    public FacilityInstConfigTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, GameConfig.FacilityInstConfig>();
        _dataList = new System.Collections.Generic.List<GameConfig.FacilityInstConfig>();
        
        for (int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            GameConfig.FacilityInstConfig _v;
            _v = GameConfig.FacilityInstConfig.DeserializeFacilityInstConfig(_buf);
            _dataList.Add(_v);
            // Duplicate Ids make Dictionary.Add throw and stop the load.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<int, GameConfig.FacilityInstConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<GameConfig.FacilityInstConfig> DataList => _dataList;

    /// <summary>
    /// Returns null for an unknown Id; Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public GameConfig.FacilityInstConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.FacilityInstConfig Get(int key) => _dataMap[key];
    public GameConfig.FacilityInstConfig this[int key] => _dataMap[key];

    public void ResolveRef(GameConfig.Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
