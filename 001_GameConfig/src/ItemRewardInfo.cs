/*
 * Holds one reward entry, an item id paired with a count, read as two ints from a Luban buffer. It
 * has nothing to resolve, so ResolveRef is empty.
 */
namespace GameConfig
{
/// <summary>
/// 普通奖励定义
/// </summary>

public sealed class ItemRewardInfo :  Luban.BeanBase 
{
    public ItemRewardInfo(Luban.ByteBuf _buf) 
    {
        // ItemID is read before Count, and this order has to match the serialized layout or the
        // two values land in each other's fields.
        ItemID = _buf.ReadInt();
        Count = _buf.ReadInt();
    }

    public static ItemRewardInfo DeserializeItemRewardInfo(Luban.ByteBuf _buf)
    {
        return new GameConfig.ItemRewardInfo(_buf);
    }

    public readonly int ItemID;
    public readonly int Count;
   
    public const int __ID__ = -978411504;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        // With ItemID 5 and Count 3 this yields "{ itemID:5,count:3,}".
        return "{ "
        + "itemID:" + ItemID + ","
        + "count:" + Count + ","
        + "}";
    }
}

}
