/*
 * Reads two ints, ZoneBase then Count, from a Luban.ByteBuf into an immutable record with no
 * references to resolve.
 */
namespace GameConfig
{
public sealed class SubZoneInfo : Luban.BeanBase
{
    public readonly int ZoneBase;
    public readonly int Count;
    public const int __ID__ = -464662342;

    /// <summary>
    /// The reads must keep this order. Swapping them would swap the two values in every record.
    /// </summary>
    public SubZoneInfo(Luban.ByteBuf _buf)
    {
        ZoneBase = _buf.ReadInt();
        Count = _buf.ReadInt();
    }

    public static SubZoneInfo DeserializeSubZoneInfo(Luban.ByteBuf _buf)
    {
        return new SubZoneInfo(_buf);
    }

    public override int GetTypeId() => __ID__;

    public  void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "zoneBase:" + ZoneBase + ","
        + "count:" + Count + ","
        + "}";
    }
}
}
