/*
 * Decodes a pair of ints, Value then Weight, used as the element type of the weighted lists in the
 * patient spawn and skill pool rows.
 */
using Luban;

namespace GameConfig
{
public sealed class RandomWeight : Luban.BeanBase
{
    public RandomWeight(ByteBuf _buf) 
    {
        Value = _buf.ReadInt();
        Weight = _buf.ReadInt();
    }

    public static RandomWeight DeserializeRandomWeight(ByteBuf _buf)
    {
        return new GameConfig.RandomWeight(_buf);
    }

    public readonly int Value;
    public readonly int Weight;
   
    public const int __ID__ = -289896133;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        // Value 3 with Weight 10 prints as "{ value:3,weight:10,}".
        return "{ "
        + "value:" + Value + ","
        + "weight:" + Weight + ","
        + "}";
    }
}
}
