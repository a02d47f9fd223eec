/*
 * Holds one item row made of an Id, four display strings, a SaveWithLevel flag, a ValidMinutes
 * count and an ObtainCoefficient float. All of them are read in that order from a Luban ByteBuf.
 */
namespace GameConfig {
using Luban;


public sealed class ItemConfig :  Luban.BeanBase 
{
    public ItemConfig(Luban.ByteBuf _buf) 
    {
        // The order of these reads is the binary layout, and the strings must be consumed before
        // the bool, int and float that follow them.
        Id = _buf.ReadInt();
        Name = _buf.ReadString();
        Icon = _buf.ReadString();
        SuccessfulIcon = _buf.ReadString();
        Desc = _buf.ReadString();
        SaveWithLevel = _buf.ReadBool();
        ValidMinutes = _buf.ReadInt();
        ObtainCoefficient = _buf.ReadFloat();
    }

    public static ItemConfig DeserializeItemConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.ItemConfig(_buf);
    }

    public readonly int Id;
    public readonly string Name;
    public readonly string Icon;
    public readonly string SuccessfulIcon;
    public readonly string Desc;
    public readonly bool SaveWithLevel;
    public readonly int ValidMinutes;
    public readonly float ObtainCoefficient;

    /// <summary>
    /// GetTypeId returns this constant, which identifies this bean type.
    /// </summary>
    public const int __ID__ = -764023723;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// The record holds no nested beans, so the body is empty.
    /// </summary>
    public  void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        // The last field is labelled "ObtainCoefficient" with a capital O, unlike the other
        // labels, so any text matching on this output has to use that spelling.
        return "{ "
        + "id:" + Id + ","
        + "name:" + Name + ","
        + "icon:" + Icon + ","
        + "successfulIcon:" + SuccessfulIcon + ","
        + "desc:" + Desc + ","
        + "saveWithLevel:" + SaveWithLevel + ","
        + "validMinutes:" + ValidMinutes + ","
        + "ObtainCoefficient:" + ObtainCoefficient + ","
        + "}";
    }
}

}
