using GameConfig;
using ProtoBuf;
using System.Collections.Generic;

/// <summary>
/// 区域数据,暂时没有单独的Module
/// </summary>
[ProtoContract]
public class ZoneData : IExtensible
{
    /// <summary>
    /// Unknown fields are kept here across load and save. Functions is packed; protobuf readers
    /// accept packed and unpacked repeated ints, so toggling IsPacked keeps old saves readable.
    /// </summary>
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// 该区域的座权等级
    /// </summary>
    [ProtoMember(1)]
    public int Level { get; set; }

    /// <summary>
    /// 座权经验
    /// </summary>
    [ProtoMember(2)]
    public int Exp { get; set; }

    /// <summary>
    /// 快速响应模式下时间
    /// </summary>
    [ProtoMember(3)]
    public long RapidResponseModeExpireTime { get; set; }

    /// <summary>
    /// 区域解锁的功能
    /// </summary>
    [ProtoMember(4, IsPacked = true)]
    public List<int> Functions { get; } = new List<int>();

    /// <summary>
    /// 区域内的护士们
    /// </summary>
    [ProtoMember(5)]
    [ProtoMap]
    public Dictionary<int, StaffData> StaffDatas { get; } = new Dictionary<int, StaffData>();
}

/// <summary>
/// Saved state of one illness. Fields missing from the save read as zero or false, so a new entry
/// starts at level 0, unwatched, with no cures or claims.
/// </summary>
[ProtoContract]
public class IllnessData : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// 疾病索引
    /// </summary>
    [ProtoMember(1, Name = "ID")]
    public int Id { get; set; }

    /// <summary>
    /// 疾病等级
    /// </summary>
    [ProtoMember(2)]
    public int Level { get; set; }

    /// <summary>
    /// 是否观看过forceStart的疾病相机演出
    /// </summary>
    [ProtoMember(3)]
    public bool bWatched { get; set; }

    /// <summary>
    /// 每次生成的时候治愈的次数
    /// </summary>
    [ProtoMember(4)]
    public int CuredCount { get; set; }

    /// <summary>
    /// 治愈奖励领取记录
    /// </summary>
    [ProtoMember(5)]
    public int ClaimRecord { get; set; }
}

/// <summary>
/// 护士数据
/// </summary>
[ProtoContract]
public class StaffData : IExtensible
{
    /// <summary>
    /// The Name on SkillIDLists only sets the schema field name. The binary save uses tag 11, so
    /// renaming the property keeps saves compatible but changing the tag does not.
    /// </summary>
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// 区域 + 轮转 + 位置
    /// </summary>
    [ProtoMember(1)]
    public int IndexInZone { get; set; }
    
    /// <summary>
    /// 外观ID
    /// </summary>
    [ProtoMember(2)]
    public int AppearanceID { get; set; }

    /// <summary>
    /// 本能技能 ID , 倍率，例如策划里描述的学习力，转椅
    /// </summary>
    [ProtoMember(3)]
    public int TrainingID { get; set; }

    /// <summary>
    /// 护士类型
    /// </summary>
    [ProtoMember(4)]
    public int StaffType { get; set; }

    /// <summary>
    /// 名字首Id
    /// </summary>
    [ProtoMember(5)]
    public int FirstNameID { get; set; }

    /// <summary>
    /// 名字尾Id
    /// </summary>
    [ProtoMember(6)]
    public int FamilyNameID { get; set; }

    /// <summary>
    /// 职级
    /// </summary>
    [ProtoMember(7)]
    public int RankType { get; set; }
    
    /// <summary>
    /// 等级
    /// </summary>
    [ProtoMember(8)]
    public int Level { get; set; }
    
    /// <summary>
    /// 当前工作时长
    /// </summary>
    [ProtoMember(9)]
    public int TrainingTimes { get; set; }
    
    [ProtoMember(10)]
    public int Exp { get; set; }

    /// <summary>
    /// 技能列表
    /// </summary>
    [ProtoMember(11, Name = "SkillIDList", IsPacked = true)]
    public List<int> SkillIDLists { get; } = new List<int>();
}

/// <summary>
/// 关卡数据
/// </summary>
[ProtoContract]
public class LevelData : IExtensible
{
    /// <summary>
    /// Members are declared out of tag order; only the numbers count in the save. Tags 1 to 16 are
    /// all taken, so a new field needs 17 or higher. MissionData has no initializer, so it is null
    /// when the save lacks tag 9.
    /// </summary>
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// 地图ID
    /// </summary>
    [ProtoMember(1)]
    public int MapID { get; set; }

    /// <summary>
    /// 区域相关数据
    /// </summary>
    [ProtoMember(7)]
    [ProtoMap]
    public Dictionary<int, ZoneData> Zones { get; } = new Dictionary<int, ZoneData>();

    /// <summary>
    /// 设施列表
    /// </summary>
    [ProtoMember(8)]
    [ProtoMap]
    public Dictionary<int, int> Facilites { get; } = new Dictionary<int, int>();

    /// <summary>
    /// 设施建设状态
    /// </summary>
    [ProtoMember(10)]
    [ProtoMap]
    public Dictionary<int, long> BuildingTasks { get; } = new Dictionary<int, long>();


    /// <summary>
    /// 医院等级
    /// </summary>
    [ProtoMember(2)]
    public int HospitalLevel { get; set; }

    /// <summary>
    /// 医院经验
    /// </summary>
    [ProtoMember(3)]
    public int HospitalExp { get; set; }

    /// <summary>
    /// 街道等级
    /// </summary>
    [ProtoMember(4)]
    public int StreeLevel { get; set; }

    /// <summary>
    /// 好评率
    /// </summary>
    [ProtoMember(5)]
    public int PositiveAppraisal { get; set; }

    /// <summary>
    /// 解锁周边的区域等级
    /// </summary>
    [ProtoMember(6)]
    public int NeighborhoodUnlockLevel { get; set; }

    /// <summary>
    /// 任务相关数据
    /// </summary>
    [ProtoMember(9)]
    public MissionModuleData MissionData { get; set; }

    /// <summary>
    /// 上次存档时间戳
    /// </summary>
    [ProtoMember(11)]
    public long LastSaveTime { get; set; }

    /// <summary>
    /// 治愈的疾病个数
    /// </summary>
    [ProtoMember(13)]
    public int CuredRewards { get; set; }

    /// <summary>
    /// 在线总时长
    /// </summary>
    [ProtoMember(14)]
    public int TotalOnlineTime { get; set; }

    /// <summary>
    /// 记录已领取的治愈疾病奖励
    /// </summary>
    [ProtoMember(16)]
    public int LevelRewardRecords { get; set; }

    /// <summary>
    /// 治愈的疾病
    /// </summary>
    [ProtoMember(12, Name = "CuredRecord")]
    [ProtoMap]
    public Dictionary<int, int> CuredRecords { get; } = new Dictionary<int, int>();
    
    /// <summary>
    /// Keep the Name string exactly as written when renaming the property, so generated schemas
    /// still match the stored field name.
    /// </summary>
    [ProtoMember(15, Name = "PenidngRibbonCuttingZone",IsPacked = true)]  
    public List<int> PenidngRibbonCuttingZones { get; } = new List<int>();
}

/// <summary>
/// 候选候选简略数据
/// </summary>
[ProtoContract]
public class CandidateInfo : IExtensible
{
    /// <summary>
    /// A bool missing from the save reads as false, so candidates from data without tag 7 count as
    /// not hired.
    /// </summary>
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// 职级
    /// </summary>
    [ProtoMember(1)]
    public int Rank { get; set; }

    /// <summary>
    /// 姓名前序
    /// </summary>
    [ProtoMember(2)]
    public int FirstNameID { get; set; }

    /// <summary>
    /// 姓名后序
    /// </summary>
    [ProtoMember(3)]
    public int FamilyNameID { get; set; }

    /// <summary>
    /// 外观ID
    /// </summary>
    [ProtoMember(4)]
    public int ApperanceID { get; set; }

    /// <summary>
    /// 技能1
    /// </summary>
    [ProtoMember(5)]
    public int SkillID1 { get; set; }

    /// <summary>
    /// 技能2
    /// </summary>
    [ProtoMember(6)]
    public int SkillID2 { get; set; }

    /// <summary>
    /// 是否招聘
    /// </summary>
    [ProtoMember(7)]
    public bool Hired { get; set; }
}

/// <summary>
/// 招聘候选数据简略
/// </summary>
[ProtoContract]
public class CandidatesList : IExtensible
{
    /// <summary>
    /// CandidateInfos is get-only; deserialization appends to the list created here, so it is never
    /// null even with no candidates saved.
    /// </summary>
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// 候选护士数据
    /// </summary>
    [ProtoMember(2)]
    public List<CandidateInfo> CandidateInfos { get; } = new List<CandidateInfo>();

    /// <summary>
    /// 刷新时间
    /// </summary>
    [ProtoMember(1)]
    public long NextRefreshTime { get; set; }
}

/// <summary>
/// 招聘模块
/// </summary>
[ProtoContract]
public class StaffRecruitmentData : IExtensible
{
    /// <summary>
    /// All five maps are int-keyed and get-only. A key absent from the save has no entry, and
    /// reading it through the indexer throws KeyNotFoundException.
    /// </summary>
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// 候选护士数据
    /// </summary>
    [ProtoMember(1, Name = "StaffCandidatesList")]
    [ProtoMap]
    public Dictionary<int, CandidatesList> StaffCandidatesLists { get; } = new Dictionary<int, CandidatesList>();

    /// <summary>
    /// 广告刷新记录
    /// </summary>
    [ProtoMember(2, Name = "ADRefreshRecord")]
    [ProtoMap]
    public Dictionary<int, bool> ADRefreshRecords { get; } = new Dictionary<int, bool>();

    /// <summary>
    /// 广告紫色保底内容
    /// </summary>
    [ProtoMember(3, Name = "AdPurplePity")]
    [ProtoMap]
    public Dictionary<int, int> AdPurplePities { get; } = new Dictionary<int, int>();

    /// <summary>
    /// 广告金色保底内容
    /// </summary>
    [ProtoMember(4, Name = "AdOrangePity")]
    [ProtoMap]
    public Dictionary<int, int> AdOrangePities { get; } = new Dictionary<int, int>();

    /// <summary>
    /// 月卡保底紫色内容
    /// </summary>
    [ProtoMember(5, Name = "CDPurplePity")]
    [ProtoMap]
    public Dictionary<int, int> CDPurplePities { get; } = new Dictionary<int, int>();
}
