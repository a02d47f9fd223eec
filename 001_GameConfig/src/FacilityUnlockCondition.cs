/*
 * Decodes one unlock condition from a Luban byte buffer as a FacilityUnlockConditionType cast from
 * an int followed by an int ConditionValue; it links to nothing, so ResolveRef is empty.
 */
namespace GameConfig
{
public sealed class FacilityUnlockCondition :  Luban.BeanBase 
{
    public FacilityUnlockCondition(Luban.ByteBuf _buf) 
    {
        // The type must be read before the value to match the stored order; an int with no named
        // enum member is kept as is.
        ConditionType = (GameConfig.FacilityUnlockConditionType)_buf.ReadInt();
        ConditionValue = _buf.ReadInt();
    }

    public static FacilityUnlockCondition DeserializeFacilityUnlockCondition(Luban.ByteBuf _buf)
    {
        return new GameConfig.FacilityUnlockCondition(_buf);
    }

    public readonly GameConfig.FacilityUnlockConditionType ConditionType;
    public readonly int ConditionValue;
   
    public const int __ID__ = 2098741492;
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
