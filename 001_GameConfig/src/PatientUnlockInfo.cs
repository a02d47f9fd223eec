/*
 * Decodes one unlock record of three ints, ID, UnlockLevel and ItemCount, read in that order from
 * a ByteBuf into readonly fields.
 */
using Luban;

namespace GameConfig
{
public sealed class PatientUnlockInfo : Luban.BeanBase
{
    public PatientUnlockInfo(ByteBuf _buf) 
    {
        ID = _buf.ReadInt();
        UnlockLevel = _buf.ReadInt();
        ItemCount = _buf.ReadInt();
    }

    public static PatientUnlockInfo DeserializePatientUnlockInfo(ByteBuf _buf)
    {
        return new GameConfig.PatientUnlockInfo(_buf);
    }

    public readonly int ID;
    public readonly int UnlockLevel;
    public readonly int ItemCount;
   
    public const int __ID__ = 737753815;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Empty because no field refers to another table.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        // For ID 1, UnlockLevel 3 and ItemCount 2 this gives "{ ID:1,UnlockLevel:3,itemCount:2,}".
        return "{ "
        + "ID:" + ID + ","
        + "UnlockLevel:" + UnlockLevel + ","
        + "itemCount:" + ItemCount + ","
        + "}";
    }
}
}
