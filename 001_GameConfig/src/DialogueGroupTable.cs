/*
 * Reads a count of DialogueGroupConfig records, appending each to a list in read order and
 * indexing it by int Id in a dictionary; the lookup methods use the dictionary, ResolveRef the
 * list.
 */
namespace GameConfig
{
public class DialogueGroupTable
{
    private readonly System.Collections.Generic.Dictionary<int, GameConfig.DialogueGroupConfig> _dataMap;
    private readonly System.Collections.Generic.List<GameConfig.DialogueGroupConfig> _dataList;
    
    public DialogueGroupTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, GameConfig.DialogueGroupConfig>();
        _dataList = new System.Collections.Generic.List<GameConfig.DialogueGroupConfig>();
        
        for (int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            GameConfig.DialogueGroupConfig _v;
            _v = GameConfig.DialogueGroupConfig.DeserializeDialogueGroupConfig(_buf);
            _dataList.Add(_v);
            // Dictionary.Add throws ArgumentException when an Id repeats, so a duplicate group
            // stops the whole table from loading.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<int, GameConfig.DialogueGroupConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<GameConfig.DialogueGroupConfig> DataList => _dataList;

    /// <summary>
    /// Gives null for a missing Id, while Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public GameConfig.DialogueGroupConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.DialogueGroupConfig Get(int key) => _dataMap[key];
    public GameConfig.DialogueGroupConfig this[int key] => _dataMap[key];

    public void ResolveRef(GameConfig.Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
