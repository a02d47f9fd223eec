/*
 * Decodes a StaffType and a Count from a ByteBuf as two ints in that order. ResolveRef is empty
 * because neither field refers to another table.
 */
using Luban;

namespace GameConfig
{
public sealed class RecruitmentCheck : Luban.BeanBase
{
    public RecruitmentCheck(ByteBuf _buf) 
    {
        // The cast is unchecked, so an undefined number is stored as is.
        StaffType = (GameConfig.StaffType)_buf.ReadInt();
        Count = _buf.ReadInt();
    }

    public static RecruitmentCheck DeserializeRecruitmentCheck(ByteBuf _buf)
    {
        return new GameConfig.RecruitmentCheck(_buf);
    }

    public readonly GameConfig.StaffType StaffType;
    public readonly int Count;
   
    public const int __ID__ = 744983788;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "staffType:" + StaffType + ","
        + "count:" + Count + ","
        + "}";
    }
}
}
