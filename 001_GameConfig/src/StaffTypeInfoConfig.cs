/*
 * Deserializes one staff type record from a Luban.ByteBuf into read-only fields: an id cast from
 * an int, six strings, a skill pool id, five rank-to-int dictionaries and two rank lists. The
 * constructor reads the fields strictly in declaration order, so the buffer layout must follow
 * that order exactly. StaffTypeInfoTable creates one instance per row through
 * DeserializeStaffTypeInfoConfig. ResolveRef does nothing, and ToString prints every field.
 */
namespace GameConfig
{
public sealed class StaffTypeInfoConfig : Luban.BeanBase
{
    /// <summary>
    /// The int read from the buffer is cast to StaffType without a range check, so a value with no
    /// named member is kept as its number.
    /// </summary>
    public readonly StaffType Id;
    public readonly string Name;
    public readonly string AbbrName;
    public readonly string HeadIcon;
    public readonly string Icon;
    public readonly string SmallIcon;
    public readonly string CornerMark;
    public readonly int SkillPoolID;
    /// <summary>
    /// Each of the five rank dictionaries below maps a RankType to an int and holds at most one
    /// entry per rank.
    /// </summary>
    public readonly System.Collections.Generic.Dictionary<RankType, int> RecruitCost;
    public readonly System.Collections.Generic.Dictionary<RankType, int> AdSelectDic;
    public readonly System.Collections.Generic.Dictionary<RankType, int> CoolDownSelectDic;
    public readonly System.Collections.Generic.Dictionary<RankType, int> AdPity;
    public readonly System.Collections.Generic.Dictionary<RankType, int> CoolDownPity;
    /// <summary>
    /// The two rank lists keep the order and any repeats found in the buffer.
    /// </summary>
    public readonly System.Collections.Generic.List<RankType> NormalInitRanks;
    public readonly System.Collections.Generic.List<RankType> RefreshInitRanks;
    public const int __ID__ = 493884234;

    /// <summary>
    /// Each dictionary or list is read as a size followed by that many entries: a key int then a
    /// value int for dictionaries, and one int per list element. The size is capped by _buf.Size
    /// before it sets the capacity, and dictionaries reserve n*3/2 slots, so n = 4 gives 6. A
    /// repeated rank key makes Dictionary.Add throw, which ends construction.
    /// </summary>
    public StaffTypeInfoConfig(Luban.ByteBuf _buf)
    {
        Id = (StaffType)_buf.ReadInt();
        Name = _buf.ReadString();
        AbbrName = _buf.ReadString();
        HeadIcon = _buf.ReadString();
        Icon = _buf.ReadString();
        SmallIcon = _buf.ReadString();
        CornerMark = _buf.ReadString();
        SkillPoolID = _buf.ReadInt();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);RecruitCost = new System.Collections.Generic.Dictionary<RankType, int>(n*3/2);for(var i = 0 ; i < n ; i++) { RankType _k_; _k_ = (RankType)_buf.ReadInt(); int _v_; _v_ = _buf.ReadInt();RecruitCost.Add(_k_, _v_);}}
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);AdSelectDic = new System.Collections.Generic.Dictionary<RankType, int>(n*3/2);for(var i = 0 ; i < n ; i++) { RankType _k_; _k_ = (RankType)_buf.ReadInt(); int _v_; _v_ = _buf.ReadInt();AdSelectDic.Add(_k_, _v_);}}
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);CoolDownSelectDic = new System.Collections.Generic.Dictionary<RankType, int>(n*3/2);for(var i = 0 ; i < n ; i++) { RankType _k_; _k_ = (RankType)_buf.ReadInt(); int _v_; _v_ = _buf.ReadInt();CoolDownSelectDic.Add(_k_, _v_);}}
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);AdPity = new System.Collections.Generic.Dictionary<RankType, int>(n*3/2);for(var i = 0 ; i < n ; i++) { RankType _k_; _k_ = (RankType)_buf.ReadInt(); int _v_; _v_ = _buf.ReadInt();AdPity.Add(_k_, _v_);}}
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);CoolDownPity = new System.Collections.Generic.Dictionary<RankType, int>(n*3/2);for(var i = 0 ; i < n ; i++) { RankType _k_; _k_ = (RankType)_buf.ReadInt(); int _v_; _v_ = _buf.ReadInt();CoolDownPity.Add(_k_, _v_);}}
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);NormalInitRanks = new System.Collections.Generic.List<RankType>(n);for(var i = 0 ; i < n ; i++) { RankType _e_; _e_ = (RankType)_buf.ReadInt(); NormalInitRanks.Add(_e_);}}
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);RefreshInitRanks = new System.Collections.Generic.List<RankType>(n);for(var i = 0 ; i < n ; i++) { RankType _e_; _e_ = (RankType)_buf.ReadInt(); RefreshInitRanks.Add(_e_);}}
    }

    /// <summary>
    /// Static factory used by StaffTypeInfoTable. It reads exactly what the constructor reads and
    /// leaves the buffer at the next record.
    /// </summary>
    public static StaffTypeInfoConfig DeserializeStaffTypeInfoConfig(Luban.ByteBuf _buf)
    {
        return new StaffTypeInfoConfig(_buf);
    }

    public override int GetTypeId() => __ID__;

    public  void ResolveRef(Tables tables)
    {
    }

    /// <summary>
    /// Dictionary and list fields are formatted by Luban.StringUtil.CollectionToString. Every
    /// field, the last one included, is followed by a comma, so the text ends with ",}".
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "name:" + Name + ","
        + "abbrName:" + AbbrName + ","
        + "headIcon:" + HeadIcon + ","
        + "icon:" + Icon + ","
        + "smallIcon:" + SmallIcon + ","
        + "cornerMark:" + CornerMark + ","
        + "skillPoolID:" + SkillPoolID + ","
        + "recruitCost:" + Luban.StringUtil.CollectionToString(RecruitCost) + ","
        + "adSelectDic:" + Luban.StringUtil.CollectionToString(AdSelectDic) + ","
        + "coolDownSelectDic:" + Luban.StringUtil.CollectionToString(CoolDownSelectDic) + ","
        + "adPity:" + Luban.StringUtil.CollectionToString(AdPity) + ","
        + "coolDownPity:" + Luban.StringUtil.CollectionToString(CoolDownPity) + ","
        + "normalInitRanks:" + Luban.StringUtil.CollectionToString(NormalInitRanks) + ","
        + "refreshInitRanks:" + Luban.StringUtil.CollectionToString(RefreshInitRanks) + ","
        + "}";
    }
}
}
