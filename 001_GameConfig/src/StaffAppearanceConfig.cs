/*
 * Decodes one staff appearance row from a ByteBuf in a fixed order: Id, a StaffType, an Icon
 * string, a GenderType, a Model string and a QuadIcon string.
 */
using Luban;

namespace GameConfig
{
public sealed class StaffAppearanceConfig : Luban.BeanBase
{
    public StaffAppearanceConfig(ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        // Both enum fields are unchecked casts from ints, so undefined numbers pass through
        // unchanged.
        StaffType = (GameConfig.StaffType)_buf.ReadInt();
        Icon = _buf.ReadString();
        Gender = (GameConfig.GenderType)_buf.ReadInt();
        Model = _buf.ReadString();
        // This is the last field of the row, and the next row's Id follows it in the buffer.
        QuadIcon = _buf.ReadString();
    }

    public static StaffAppearanceConfig DeserializeStaffAppearanceConfig(ByteBuf _buf)
    {
        return new GameConfig.StaffAppearanceConfig(_buf);
    }

    public readonly int Id;
    public readonly GameConfig.StaffType StaffType;
    public readonly string Icon;
    public readonly GameConfig.GenderType Gender;
    public readonly string Model;
    public readonly string QuadIcon;
   
    public const int __ID__ = -268638298;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Empty because the strings are kept as read and not looked up.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "StaffType:" + StaffType + ","
        + "icon:" + Icon + ","
        + "gender:" + Gender + ","
        + "model:" + Model + ","
        + "quadIcon:" + QuadIcon + ","
        + "}";
    }
}
}
