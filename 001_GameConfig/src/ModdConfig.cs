/*
 * Holds one row of the mood table: a MoodType value that serves as the row's key, then an icon
 * string, read in that order from a Luban buffer.
 */
namespace GameConfig
{
public sealed class ModdConfig :  Luban.BeanBase 
{
    public ModdConfig(Luban.ByteBuf _buf) 
    {
        // The int is cast to MoodType without validation, so any value read becomes the key even
        // if MoodType defines no such member.
        Id = (MoodType)_buf.ReadInt();
        Icon = _buf.ReadString();
    }

    public static ModdConfig DeserializeModdConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.ModdConfig(_buf);
    }

    public readonly MoodType Id;
    public readonly string Icon;
   
    public const int __ID__ = 2051818404;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "icon:" + Icon + ","
        + "}";
    }
}

}
