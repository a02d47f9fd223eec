/*
 * Describes one level-up unlock: an unlock kind cast to LevelupUnlockType and a target id, both
 * read as ints from a Luban buffer.
 */
namespace GameConfig
{
public sealed class LevelupUnlockInfo :  Luban.BeanBase 
{
    public LevelupUnlockInfo(Luban.ByteBuf _buf) 
    {
        // The cast does not check the int against the enum's defined members. An unknown value is
        // kept as a plain number, and ToString prints it as digits.
        UnlockType = (LevelupUnlockType)_buf.ReadInt();
        TargetID = _buf.ReadInt();
    }

    public static LevelupUnlockInfo DeserializeLevelupUnlockInfo(Luban.ByteBuf _buf)
    {
        return new GameConfig.LevelupUnlockInfo(_buf);
    }

    public readonly LevelupUnlockType UnlockType;
    public readonly int TargetID;
   
    public const int __ID__ = 62312561;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "unlockType:" + UnlockType + ","
        + "targetID:" + TargetID + ","
        + "}";
    }
}

}
