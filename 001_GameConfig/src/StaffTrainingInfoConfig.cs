/*
 * Decodes one staff training row from a ByteBuf as seventeen ints read in a fixed order, two of
 * them cast to AttributeType. Id and Level form the key by which StaffTrainingInfoTable indexes
 * the row. Each of the two attribute slots holds a type, an InitValue and a Delta. ResolveRef is
 * empty, so item ids stay raw ints.
 */
using Luban;

namespace GameConfig
{
public sealed class StaffTrainingInfoConfig : Luban.BeanBase
{
    public StaffTrainingInfoConfig(ByteBuf _buf) 
    {
        // Each read consumes the next int in serialized order, so inserting or reordering a read
        // shifts all following fields.
        Id = _buf.ReadInt();
        Level = _buf.ReadInt();
        PromoteExp = _buf.ReadInt();
        PromoteCostItem = _buf.ReadInt();
        RequireZoneLevel = _buf.ReadInt();
        PromoteCost = _buf.ReadInt();
        TrainingCostItem = _buf.ReadInt();
        TrainingCost = _buf.ReadInt();
        AddExpByTranning = _buf.ReadInt();
        // The first attribute slot is its type, InitValue1 and Delta1, and the second slot after
        // it has the same shape.
        AttributeType1 = (GameConfig.AttributeType)_buf.ReadInt();
        InitValue1 = _buf.ReadInt();
        Delta1 = _buf.ReadInt();
        AttributeType2 = (GameConfig.AttributeType)_buf.ReadInt();
        InitValue2 = _buf.ReadInt();
        Delta2 = _buf.ReadInt();
        // PromoteFix and TrainingFix close the row, and nothing in this class combines them with
        // other fields.
        PromoteFix = _buf.ReadInt();
        TrainingFix = _buf.ReadInt();
    }

    public static StaffTrainingInfoConfig DeserializeStaffTrainingInfoConfig(ByteBuf _buf)
    {
        return new GameConfig.StaffTrainingInfoConfig(_buf);
    }

    public readonly int Id;
    public readonly int Level;
    public readonly int PromoteExp;
    public readonly int PromoteCostItem;
    public readonly int RequireZoneLevel;
    public readonly int PromoteCost;
    public readonly int TrainingCostItem;
    public readonly int TrainingCost;
    public readonly int AddExpByTranning;
    public readonly GameConfig.AttributeType AttributeType1;
    public readonly int InitValue1;
    public readonly int Delta1;
    public readonly GameConfig.AttributeType AttributeType2;
    public readonly int InitValue2;
    public readonly int Delta2;
    public readonly int PromoteFix;
    public readonly int TrainingFix;
   
    public const int __ID__ = 95655146;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        // Both attribute slots print in order, as attributeType1, initValue1 and delta1, then the
        // same three for slot 2.
        return "{ "
        + "id:" + Id + ","
        + "level:" + Level + ","
        + "promoteExp:" + PromoteExp + ","
        + "promoteCostItem:" + PromoteCostItem + ","
        + "requireZoneLevel:" + RequireZoneLevel + ","
        + "promoteCost:" + PromoteCost + ","
        + "trainingCostItem:" + TrainingCostItem + ","
        + "trainingCost:" + TrainingCost + ","
        + "addExpByTranning:" + AddExpByTranning + ","
        + "attributeType1:" + AttributeType1 + ","
        + "initValue1:" + InitValue1 + ","
        + "delta1:" + Delta1 + ","
        + "attributeType2:" + AttributeType2 + ","
        + "initValue2:" + InitValue2 + ","
        + "delta2:" + Delta2 + ","
        + "promoteFix:" + PromoteFix + ","
        + "trainingFix:" + TrainingFix + ","
        + "}";
    }
}
}
