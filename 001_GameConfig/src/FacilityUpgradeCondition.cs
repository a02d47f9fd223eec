/*
 * Decodes one upgrade condition from a Luban byte buffer: a FacilityUpgradeConditionType cast from
 * an int, then an int ConditionValue; ResolveRef has nothing to link and is empty.
 */
namespace GameConfig
{
public sealed class FacilityUpgradeCondition :  Luban.BeanBase 
{
    public FacilityUpgradeCondition(Luban.ByteBuf _buf) 
    {
        // The enum read comes first; reversing the two reads would swap type and value.
        ConditionType = (GameConfig.FacilityUpgradeConditionType)_buf.ReadInt();
        ConditionValue = _buf.ReadInt();
    }

    public static FacilityUpgradeCondition DeserializeFacilityUpgradeCondition(Luban.ByteBuf _buf)
    {
        return new GameConfig.FacilityUpgradeCondition(_buf);
    }

    public readonly GameConfig.FacilityUpgradeConditionType ConditionType;
    public readonly int ConditionValue;
   
    public const int __ID__ = 2146812738;
    public override int GetTypeId() => __ID__;

    public  void ResolveRef(GameConfig.Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "ConditionType:" + ConditionType + ","
        + "ConditionValue:" + ConditionValue + ","
        + "}";
    }
}
}
