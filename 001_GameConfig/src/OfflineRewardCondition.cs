/*
 * Holds one offline reward condition of three ints, a zone type id, a level and a count, read in
 * that order from a Luban buffer. It appears as a list inside NeighborhoodUnlockLevelRewardConfig
 * and has nothing to resolve.
 */
namespace GameConfig
{
public sealed class OfflineRewardCondition :  Luban.BeanBase 
{
    public OfflineRewardCondition(Luban.ByteBuf _buf) 
    {
        ZoneTypeID = _buf.ReadInt();
        Level = _buf.ReadInt();
        Count = _buf.ReadInt();
    }

    public static OfflineRewardCondition DeserializeOfflineRewardCondition(Luban.ByteBuf _buf)
    {
        return new GameConfig.OfflineRewardCondition(_buf);
    }

    public readonly int ZoneTypeID;
    public readonly int Level;
    public readonly int Count;
   
    public const int __ID__ = -1969858967;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        // With ZoneTypeID 2, Level 4 and Count 1 the result is "{ zoneTypeID:2,level:4,count:1,}".
        return "{ "
        + "zoneTypeID:" + ZoneTypeID + ","
        + "level:" + Level + ","
        + "count:" + Count + ","
        + "}";
    }
}

}
