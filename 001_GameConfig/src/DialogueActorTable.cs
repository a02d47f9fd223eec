/*
 * Reads a count of DialogueActorConfig records from a buffer and stores each in both a list, in
 * read order, and a dictionary keyed by its int Id; lookups go through the dictionary and
 * ResolveRef through the list.
 */
namespace GameConfig
{
public class DialogueActorTable
{
    private readonly System.Collections.Generic.Dictionary<int, GameConfig.DialogueActorConfig> _dataMap;
    private readonly System.Collections.Generic.List<GameConfig.DialogueActorConfig> _dataList;
    
    public DialogueActorTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, GameConfig.DialogueActorConfig>();
        _dataList = new System.Collections.Generic.List<GameConfig.DialogueActorConfig>();
        
        for (int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            GameConfig.DialogueActorConfig _v;
            _v = GameConfig.DialogueActorConfig.DeserializeDialogueActorConfig(_buf);
            _dataList.Add(_v);
            // A second record with the same Id makes Dictionary.Add throw, aborting construction
            // of the whole table.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<int, GameConfig.DialogueActorConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<GameConfig.DialogueActorConfig> DataList => _dataList;

    /// <summary>
    /// Yields null for an unknown Id, whereas Get and the indexer throw KeyNotFoundException.
    /// </summary>
    public GameConfig.DialogueActorConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.DialogueActorConfig Get(int key) => _dataMap[key];
    public GameConfig.DialogueActorConfig this[int key] => _dataMap[key];

    public void ResolveRef(GameConfig.Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
