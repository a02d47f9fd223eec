/*
 * Reads a StaffType and an int limit, in that order, from a Luban.ByteBuf. ResolveRef does
 * nothing.
 */
namespace GameConfig
{
public sealed class StaffUpgradeLimit : Luban.BeanBase
{
    public readonly StaffType StaffType;
    public readonly int Limit;
    public const int __ID__ = 686602719;

    public StaffUpgradeLimit(Luban.ByteBuf _buf)
    {
        StaffType = (StaffType)_buf.ReadInt();
        Limit = _buf.ReadInt();
    }

    public static StaffUpgradeLimit DeserializeStaffUpgradeLimit(Luban.ByteBuf _buf)
    {
        return new StaffUpgradeLimit(_buf);
    }

    public override int GetTypeId() => __ID__;

    public  void ResolveRef(Tables tables)
    {
    }

    /// <summary>
    /// For a limit of 5, the text ends with "limit:5,}", because each field is followed by a comma.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "staffType:" + StaffType + ","
        + "limit:" + Limit + ","
        + "}";
    }
}
}
