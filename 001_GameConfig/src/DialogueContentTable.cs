/*
 * Builds an Id-keyed lookup of DialogueContentConfig records read from a buffer, also keeping them
 * in a list in read order; ResolveRef walks that list, forwarding the tables object to each
 * record, whose own ResolveRef is empty.
 */
namespace GameConfig
{
public class DialogueContentTable
{
    private readonly System.Collections.Generic.Dictionary<int, GameConfig.DialogueContentConfig> _dataMap;
    private readonly System.Collections.Generic.List<GameConfig.DialogueContentConfig> _dataList;
    
    public DialogueContentTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, GameConfig.DialogueContentConfig>();
        _dataList = new System.Collections.Generic.List<GameConfig.DialogueContentConfig>();
        
        for (int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            GameConfig.DialogueContentConfig _v;
            _v = GameConfig.DialogueContentConfig.DeserializeDialogueContentConfig(_buf);
            _dataList.Add(_v);
            // Duplicate Ids make Dictionary.Add throw; with a zero count nothing is added.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<int, GameConfig.DialogueContentConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<GameConfig.DialogueContentConfig> DataList => _dataList;

    /// <summary>
    /// Returns null when the Id is missing; Get and the indexer throw KeyNotFoundException in that
    /// case.
    /// </summary>
    public GameConfig.DialogueContentConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.DialogueContentConfig Get(int key) => _dataMap[key];
    public GameConfig.DialogueContentConfig this[int key] => _dataMap[key];

    public void ResolveRef(GameConfig.Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
