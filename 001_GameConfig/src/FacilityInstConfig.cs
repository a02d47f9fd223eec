/*
 * Decodes one facility instance record from a Luban byte buffer: its Id, a FacilityBaseID, an
 * InitLevel and a list of FacilityUnlockCondition records, whose ResolveRef this type forwards to.
 */
namespace GameConfig
{
public sealed class FacilityInstConfig :  Luban.BeanBase 
{
    public FacilityInstConfig(Luban.ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        FacilityBaseID = _buf.ReadInt();
        // After InitLevel the buffer holds UnlockCondition as a count, clamped by Math.Min to the
        // buffer's Size, followed by that many condition records; a zero count gives an empty
        // list.
        InitLevel = _buf.ReadInt();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);UnlockCondition = new System.Collections.Generic.List<GameConfig.FacilityUnlockCondition>(n);for(var i = 0 ; i < n ; i++) { GameConfig.FacilityUnlockCondition _e_;  _e_ = GameConfig.FacilityUnlockCondition.DeserializeFacilityUnlockCondition(_buf); UnlockCondition.Add(_e_);}}
    }

    public static FacilityInstConfig DeserializeFacilityInstConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.FacilityInstConfig(_buf);
    }

    public readonly int Id;
    public readonly int FacilityBaseID;
    public readonly int InitLevel;
    public readonly System.Collections.Generic.List<GameConfig.FacilityUnlockCondition> UnlockCondition;
   
    public const int __ID__ = -637149109;
    public override int GetTypeId() => __ID__;

    public  void ResolveRef(GameConfig.Tables tables)
    {
        // Null entries are skipped by the null-conditional call.
        foreach(var _e in UnlockCondition) { _e?.ResolveRef(tables); }
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "facilityBaseID:" + FacilityBaseID + ","
        + "initLevel:" + InitLevel + ","
        + "unlockCondition:" + Luban.StringUtil.CollectionToString(UnlockCondition) + ","
        + "}";
    }
}
}
