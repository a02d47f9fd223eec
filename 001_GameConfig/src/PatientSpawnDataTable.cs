/*
 * Loads every PatientSpawnDataConfig row from a ByteBuf. It keeps the rows both in file order in a
 * list and indexed by Id in a dictionary, which the lookup members read.
 */
using Luban;
using System.Collections.Generic;

namespace GameConfig
{
public class PatientSpawnDataTable
{
    public PatientSpawnDataTable(ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, PatientSpawnDataConfig>();
        _dataList = new System.Collections.Generic.List<PatientSpawnDataConfig>();
        
        // The leading size gives the row count, and a count of zero or less leaves both
        // collections empty.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            var _v = GameConfig.PatientSpawnDataConfig.DeserializePatientSpawnDataConfig(_buf);
            _dataList.Add(_v);
            // Dictionary.Add throws ArgumentException on a duplicate Id, so two rows with the same
            // Id abort loading of the whole table.
            _dataMap.Add(_v.Id, _v);
        }
    }

    private readonly System.Collections.Generic.Dictionary<int, GameConfig.PatientSpawnDataConfig> _dataMap;
    private readonly System.Collections.Generic.List<GameConfig.PatientSpawnDataConfig> _dataList;
    
    public System.Collections.Generic.Dictionary<int, GameConfig.PatientSpawnDataConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<GameConfig.PatientSpawnDataConfig> DataList => _dataList;

    /// <summary>
    /// GetOrDefault returns null for an unknown key, while Get and the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public GameConfig.PatientSpawnDataConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.PatientSpawnDataConfig Get(int key) => _dataMap[key];
    public GameConfig.PatientSpawnDataConfig this[int key] => _dataMap[key];
    
    public void ResolveRef(Tables tables)
    {
        foreach(var v in _dataList)
        {
            v.ResolveRef(tables);
        }
    }
}
}
