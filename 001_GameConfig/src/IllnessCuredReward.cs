/*
 * Holds one cured-reward row: a CuredCount together with an item id and quantity. The three ints
 * are read in that order from the buffer.
 */
namespace GameConfig {
using Luban;


public sealed class IllnessCuredReward :  Luban.BeanBase 
{
    public IllnessCuredReward(Luban.ByteBuf _buf) 
    {
        // The three ints are read back to back, so swapping any two reads would put each value in
        // the wrong field.
        CuredCount = _buf.ReadInt();
        ItemID = _buf.ReadInt();
        ItemCount = _buf.ReadInt();
    }

    public static IllnessCuredReward DeserializeIllnessCuredReward(Luban.ByteBuf _buf)
    {
        return new GameConfig.IllnessCuredReward(_buf);
    }

    public readonly int CuredCount;
    public readonly int ItemID;
    public readonly int ItemCount;

    public const int __ID__ = 1822238062;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// The record holds only ints, so the body is empty.
    /// </summary>
    public  void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "curedCount:" + CuredCount + ","
        + "itemID:" + ItemID + ","
        + "itemCount:" + ItemCount + ","
        + "}";
    }
}

}
