/*
 * Loads ShopConfig rows from a ByteBuf, each consumed by ShopConfig.DeserializeShopConfig. It
 * keeps file order in a list and builds a dictionary keyed by Id for the lookup members.
 */
using Luban;
using System.Collections.Generic;

namespace GameConfig
{
public class ShopTable
{
    public ShopTable(ByteBuf _buf)
    {
        _dataMap = new System.Collections.Generic.Dictionary<int, ShopConfig>();
        _dataList = new System.Collections.Generic.List<ShopConfig>();
        
        // The loop count is the leading size, and the rows follow back to back in the buffer.
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            var _v = GameConfig.ShopConfig.DeserializeShopConfig(_buf);
            _dataList.Add(_v);
            // A duplicate Id throws ArgumentException from Dictionary.Add.
            _dataMap.Add(_v.Id, _v);
        }
    }

    private readonly System.Collections.Generic.Dictionary<int, GameConfig.ShopConfig> _dataMap;
    private readonly System.Collections.Generic.List<GameConfig.ShopConfig> _dataList;
    
    public System.Collections.Generic.Dictionary<int, GameConfig.ShopConfig> DataMap => _dataMap;
    public System.Collections.Generic.List<GameConfig.ShopConfig> DataList => _dataList;

    /// <summary>
    /// Returns null when the Id is absent, whereas Get and the indexer throw.
    /// </summary>
    public GameConfig.ShopConfig GetOrDefault(int key) => _dataMap.TryGetValue(key, out var v) ? v : null;
    public GameConfig.ShopConfig Get(int key) => _dataMap[key];
    public GameConfig.ShopConfig this[int key] => _dataMap[key];
    
    public void ResolveRef(Tables tables)
    {
        foreach(var v in _dataList)
        {
            v.ResolveRef(tables);
        }
    }
}
}
