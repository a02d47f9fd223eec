/*
 * Reads a spawn ID and a count from a Luban ByteBuf, in that order, and holds them as read-only
 * ints.
 */
namespace GameConfig
{
public sealed partial class WaitingPatientInfo :  Luban.BeanBase 
{
    public WaitingPatientInfo(Luban.ByteBuf _buf) 
    {
        SpawnID = _buf.ReadInt();
        Count = _buf.ReadInt();
        
        
    }

    public static WaitingPatientInfo DeserializeWaitingPatientInfo(Luban.ByteBuf _buf)
    {
        return new GameConfig.WaitingPatientInfo(_buf);
    }

    public readonly int SpawnID;
    public readonly int Count;
    public const int __ID__ = 1437107430;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Holds no references to other tables, so there is nothing to resolve.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        
        
        
        
    }

    /// <summary>
    /// For SpawnID 5 and Count 2, this yields { spawnID:5,count:2,} with the trailing comma kept.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "spawnID:" + SpawnID + ","
        + "count:" + Count + ","
        + "}";
    }
}

}
