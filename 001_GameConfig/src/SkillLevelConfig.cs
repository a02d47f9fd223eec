/*
 * Decodes one skill level entry of five ints: Id, Level, SkillAttrValue, UpgradeItemCost and
 * UpgradeTimeCost. Id and Level together form the key by which SkillLevelTable indexes the row.
 */
using Luban;

namespace GameConfig
{
public sealed class SkillLevelConfig : Luban.BeanBase
{
    public SkillLevelConfig(ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        Level = _buf.ReadInt();
        SkillAttrValue = _buf.ReadInt();
        UpgradeItemCost = _buf.ReadInt();
        UpgradeTimeCost = _buf.ReadInt();
    }

    public static SkillLevelConfig DeserializeSkillLevelConfig(ByteBuf _buf)
    {
        return new GameConfig.SkillLevelConfig(_buf);
    }

    public readonly int Id;
    public readonly int Level;
    public readonly int SkillAttrValue;
    public readonly int UpgradeItemCost;
    public readonly int UpgradeTimeCost;
   
    public const int __ID__ = -449409803;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Empty because no field is resolved against other tables.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "level:" + Level + ","
        + "skillAttrValue:" + SkillAttrValue + ","
        + "upgradeItemCost:" + UpgradeItemCost + ","
        + "upgradeTimeCost:" + UpgradeTimeCost + ","
        + "}";
    }
}
}
