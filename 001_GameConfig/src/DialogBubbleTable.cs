/*
 * Loads every DialogBubbleConfig from a buffer into a list kept in read order and a dictionary
 * keyed by each record's Id, which is a DialogBubbleTriggerType; lookups use the dictionary and
 * ResolveRef walks the list.
 */
namespace GameConfig
{
public class DialogBubbleTable
{
    private readonly System.Collections.Generic.Dictionary<GameConfig.DialogBubbleTriggerType, GameConfig.DialogBubbleConfig> _dataMap;
    private readonly System.Collections.Generic.List<GameConfig.DialogBubbleConfig> _dataList;
    
    public DialogBubbleTable(Luban.ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<GameConfig.DialogBubbleTriggerType, GameConfig.DialogBubbleConfig>();
        _dataList = new System.Collections.Generic.List<GameConfig.DialogBubbleConfig>();
        
        // ReadSize gives the record count; a count of zero skips the loop and leaves both
        // collections empty.
        for (int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            GameConfig.DialogBubbleConfig _v;
            _v = GameConfig.DialogBubbleConfig.DeserializeDialogBubbleConfig(_buf);
            _dataList.Add(_v);
            // Dictionary.Add throws ArgumentException on a repeated Id, so each trigger type may
            // occur only once in the data.
            _dataMap.Add(_v.Id, _v);
        }
    }

    public System.Collections.Generic.Dictionary<GameConfig.DialogBubbleTriggerType, GameConfig.DialogBubbleConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<GameConfig.DialogBubbleConfig> DataList => _dataList;

    /// <summary>
    /// Returns null when the trigger type is absent; Get and the indexer below throw
    /// KeyNotFoundException instead.
    /// </summary>
    public GameConfig.DialogBubbleConfig GetOrDefault(GameConfig.DialogBubbleTriggerType key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.DialogBubbleConfig Get(GameConfig.DialogBubbleTriggerType key) => _dataMap[key];
    public GameConfig.DialogBubbleConfig this[GameConfig.DialogBubbleTriggerType key] => _dataMap[key];

    public void ResolveRef(GameConfig.Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
