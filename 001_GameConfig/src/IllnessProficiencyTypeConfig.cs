/*
 * Holds one row that maps an IllnessProficiencyType value to a name and an icon string. The three
 * fields are read from the buffer in that order.
 */
namespace GameConfig {
using Luban;


public sealed class IllnessProficiencyTypeConfig :  Luban.BeanBase 
{
    public IllnessProficiencyTypeConfig(Luban.ByteBuf _buf) 
    {
        // The key is read as an int and cast to the enum without a range check.
        Id = (GameConfig.IllnessProficiencyType)_buf.ReadInt();
        Name = _buf.ReadString();
        Icon = _buf.ReadString();
    }

    public static IllnessProficiencyTypeConfig DeserializeIllnessProficiencyTypeConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.IllnessProficiencyTypeConfig(_buf);
    }

    public readonly GameConfig.IllnessProficiencyType Id;
    public readonly string Name;
    public readonly string Icon;

    public const int __ID__ = 1462781937;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Only the enum and strings are stored here, so there is nothing to resolve.
    /// </summary>
    public  void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "name:" + Name + ","
        + "icon:" + Icon + ","
        + "}";
    }
}

}
