/*
 * Decodes one recruitment cost entry of four ints from the ByteBuf: a StaffType followed by
 * ItemID, Cost and TraningID, in the order they were written.
 */
using Luban;

namespace GameConfig
{
public sealed class RecruitmentCostInfo : Luban.BeanBase
{
    public RecruitmentCostInfo(ByteBuf _buf) 
    {
        // StaffType comes first, and the three plain ints after it must be read in this same order
        // or their values swap.
        StaffType = (GameConfig.StaffType)_buf.ReadInt();
        ItemID = _buf.ReadInt();
        Cost = _buf.ReadInt();
        TraningID = _buf.ReadInt();
    }

    public static RecruitmentCostInfo DeserializeRecruitmentCostInfo(ByteBuf _buf)
    {
        return new GameConfig.RecruitmentCostInfo(_buf);
    }

    public readonly GameConfig.StaffType StaffType;
    public readonly int ItemID;
    public readonly int Cost;
    public readonly int TraningID;
   
    public const int __ID__ = -245794889;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// There is nothing to resolve, so the ids are kept as raw ints.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "staffType:" + StaffType + ","
        + "itemID:" + ItemID + ","
        + "cost:" + Cost + ","
        + "traningID:" + TraningID + ","
        + "}";
    }
}
}
