/*
 * Decodes one facility definition from a Luban byte buffer: Id and Level, four strings, two
 * attribute type and float value pairs, an ExtraParameter, facility and function type enums, a
 * currency and Cost, a list of FacilityUpgradeCondition records, and CostFix. Once built,
 * ResolveRef forwards the tables object to each upgrade condition.
 */
namespace GameConfig
{
public sealed class FacilityBaseInfoConfig :  Luban.BeanBase 
{
    public FacilityBaseInfoConfig(Luban.ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        Level = _buf.ReadInt();
        Name = _buf.ReadString();
        Desc = _buf.ReadString();
        Icon = _buf.ReadString();
        Model = _buf.ReadString();
        // The attribute values are floats read between int-based enum reads, so each read kind
        // must match what was stored or this field and later ones are misread.
        AttributeType1 = (GameConfig.AttributeType)_buf.ReadInt();
        AttributeValue1 = _buf.ReadFloat();
        AttributeType2 = (GameConfig.AttributeType)_buf.ReadInt();
        AttributeValue2 = _buf.ReadFloat();
        ExtraParameter = _buf.ReadInt();
        FacilityType = (GameConfig.FacilityType)_buf.ReadInt();
        FunctionType = (GameConfig.FacilityFunctionType)_buf.ReadInt();
        Currency = (GameConfig.CurrencyType)_buf.ReadInt();
        // Cost is followed in the buffer by UpgradeConditions: a count clamped by Math.Min to the
        // buffer's Size, then that many condition records each decoded by its own constructor;
        // CostFix is read only after the whole list.
        Cost = _buf.ReadInt();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);UpgradeConditions = new System.Collections.Generic.List<GameConfig.FacilityUpgradeCondition>(n);for(var i = 0 ; i < n ; i++) { GameConfig.FacilityUpgradeCondition _e_;  _e_ = GameConfig.FacilityUpgradeCondition.DeserializeFacilityUpgradeCondition(_buf); UpgradeConditions.Add(_e_);}}
        CostFix = _buf.ReadInt();
    }

    public static FacilityBaseInfoConfig DeserializeFacilityBaseInfoConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.FacilityBaseInfoConfig(_buf);
    }

    public readonly int Id;
    public readonly int Level;
    public readonly string Name;
    public readonly string Desc;
    public readonly string Icon;
    public readonly string Model;
    public readonly GameConfig.AttributeType AttributeType1;
    public readonly float AttributeValue1;
    public readonly GameConfig.AttributeType AttributeType2;
    public readonly float AttributeValue2;
    public readonly int ExtraParameter;
    public readonly GameConfig.FacilityType FacilityType;
    public readonly GameConfig.FacilityFunctionType FunctionType;
    public readonly GameConfig.CurrencyType Currency;
    public readonly int Cost;
    public readonly System.Collections.Generic.List<GameConfig.FacilityUpgradeCondition> UpgradeConditions;
    public readonly int CostFix;
   
    public const int __ID__ = 661092580;
    public override int GetTypeId() => __ID__;

    public  void ResolveRef(GameConfig.Tables tables)
    {
        // The null-conditional call skips any null entry; the FacilityUpgradeCondition ResolveRef
        // it reaches has an empty body.
        foreach(var _e in UpgradeConditions) { _e?.ResolveRef(tables); }
    }

    /// <summary>
    /// Lists each field with a trailing comma, the list through
    /// Luban.StringUtil.CollectionToString; floats use the current culture's default formatting, so
    /// 1.5 may print as 1,5.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "level:" + Level + ","
        + "name:" + Name + ","
        + "desc:" + Desc + ","
        + "icon:" + Icon + ","
        + "model:" + Model + ","
        + "attributeType1:" + AttributeType1 + ","
        + "attributeValue1:" + AttributeValue1 + ","
        + "attributeType2:" + AttributeType2 + ","
        + "attributeValue2:" + AttributeValue2 + ","
        + "extraParameter:" + ExtraParameter + ","
        + "facilityType:" + FacilityType + ","
        + "functionType:" + FunctionType + ","
        + "currency:" + Currency + ","
        + "cost:" + Cost + ","
        + "upgradeConditions:" + Luban.StringUtil.CollectionToString(UpgradeConditions) + ","
        + "costFix:" + CostFix + ","
        + "}";
    }
}
}
