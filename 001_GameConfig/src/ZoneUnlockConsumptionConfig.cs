/*
 * Holds one row of four ints read in order from a ByteBuf: Id, Level, Consumption and
 * ConsumptionFix.
 */
namespace GameConfig
{
public sealed partial class ZoneUnlockConsumptionConfig :  Luban.BeanBase 
{
    public ZoneUnlockConsumptionConfig(Luban.ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        Level = _buf.ReadInt();
        // Level is read, but ZoneUnlockConsumptionTable keys rows by Id alone, so two rows that
        // share an Id but differ in Level cannot both load.
        Consumption = _buf.ReadInt();
        ConsumptionFix = _buf.ReadInt();
        
        
    }

    public static ZoneUnlockConsumptionConfig DeserializeZoneUnlockConsumptionConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.ZoneUnlockConsumptionConfig(_buf);
    }

    public readonly int Id;
    public readonly int Level;
    public readonly int Consumption;
    public readonly int ConsumptionFix;
    public const int __ID__ = 945196653;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Empty, since all four fields are ints.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        
        
        
        
        
        
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "level:" + Level + ","
        + "consumption:" + Consumption + ","
        + "consumptionFix:" + ConsumptionFix + ","
        + "}";
    }
}

}
