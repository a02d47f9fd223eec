/*
 * Decodes one name entry from a ByteBuf: an int Id, a string Name, an int cast to GenderType and a
 * bool IsFirstName, read in that order.
 */
using Luban;

namespace GameConfig
{
public sealed class RandomNameConfig : Luban.BeanBase
{
    public RandomNameConfig(ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        Name = _buf.ReadString();
        // The int is cast without validation, so a value with no named GenderType member is kept
        // as a bare number.
        GenderType = (GameConfig.GenderType)_buf.ReadInt();
        IsFirstName = _buf.ReadBool();
    }

    public static RandomNameConfig DeserializeRandomNameConfig(ByteBuf _buf)
    {
        return new GameConfig.RandomNameConfig(_buf);
    }

    public readonly int Id;
    public readonly string Name;
    public readonly GameConfig.GenderType GenderType;
    public readonly bool IsFirstName;
   
    public const int __ID__ = 1869005552;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    /// <summary>
    /// Enum fields print by name, or as a number when the value is undefined.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "Name:" + Name + ","
        + "genderType:" + GenderType + ","
        + "isFirstName:" + IsFirstName + ","
        + "}";
    }
}
}
