/*
 * Holds one unlock test for a zone: a ZoneUnlockCheckType read as an int and cast, followed by the
 * int GeValue, both read-only.
 */
namespace GameConfig
{
public sealed partial class ZoneUnlockCondition :  Luban.BeanBase 
{
    public ZoneUnlockCondition(Luban.ByteBuf _buf) 
    {
        Condition = (ZoneUnlockCheckType)_buf.ReadInt();
        GeValue = _buf.ReadInt();
        
        
    }

    public static ZoneUnlockCondition DeserializeZoneUnlockCondition(Luban.ByteBuf _buf)
    {
        return new GameConfig.ZoneUnlockCondition(_buf);
    }

    public readonly GameConfig.ZoneUnlockCheckType Condition;
    public readonly int GeValue;
    public const int __ID__ = -60512053;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Both fields are plain values, so nothing needs resolving, although ZoneInstConfig still
    /// calls this for each condition.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        
        
        
        
    }

    public override string ToString()
    {
        return "{ "
        + "condition:" + Condition + ","
        + "geValue:" + GeValue + ","
        + "}";
    }
}

}
