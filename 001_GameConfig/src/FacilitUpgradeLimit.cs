/*
 * Decodes a pair from a Luban byte buffer: a FacilityFunctionType cast from an int, then an int
 * Limit; it holds no references, so ResolveRef is empty.
 */
namespace GameConfig
{
public sealed class FacilitUpgradeLimit :  Luban.BeanBase 
{
    public FacilitUpgradeLimit(Luban.ByteBuf _buf) 
    {
        FunctionType = (GameConfig.FacilityFunctionType)_buf.ReadInt();
        Limit = _buf.ReadInt();
    }

    public static FacilitUpgradeLimit DeserializeFacilitUpgradeLimit(Luban.ByteBuf _buf)
    {
        return new GameConfig.FacilitUpgradeLimit(_buf);
    }

    public readonly GameConfig.FacilityFunctionType FunctionType;
    public readonly int Limit;
   
    public const int __ID__ = -950746475;
    public override int GetTypeId() => __ID__;

    public  void ResolveRef(GameConfig.Tables tables)
    {
    }

    /// <summary>
    /// Each field is followed by a comma, the last one too, so a Limit of 3 prints as limit:3, just
    /// before the closing brace.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "functionType:" + FunctionType + ","
        + "limit:" + Limit + ","
        + "}";
    }
}
}
