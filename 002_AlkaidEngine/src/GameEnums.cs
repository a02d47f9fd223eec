/// <summary>
/// Shared enum types for the simulation and its UI: actor AI states, camera modes, device
/// positions, care procedures, guide steps, zone, facility, skill and staff states, and reward and
/// notification kinds. Most are sequential codes from 0, but some start at 1, leave gaps or use bit
/// values, so the numbers themselves matter wherever a value is stored or combined.
/// </summary>
public enum ActorAIType
{
    None = 0,
    Idle = 1,
    Working = 2,
    Stroll = 3,
    ReturnToOffice = 4,
    /// <summary>
    /// Values jump from 4 to 50, then to 100 and 255, which splits the states into separate numeric
    /// bands; anything that stores or compares the int relies on these exact numbers.
    /// </summary>
    MoveToWayPoint = 50,
    WaitingAToilet = 51,
    InToiletRoom = 52,
    Resting = 53,
    CleanerRecover = 54,
    Checking = 100,
    WaitingInChair = 101,
    WaitingInWalking = 102,
    DTPerforming = 103,
    Leave = 104,
    /// <summary>
    /// 255 is the highest value here, so every member still fits in a byte.
    /// </summary>
    PendingExeTask = 255,
}

public enum CameraControlState
{
    FreeMove = 0,
    FollowLerp = 1,
    FollowActor = 2,
    LockPosition = 3,
}

public enum DTPosType
{
    StaffStartAndEnd = 0,
    PatientStartAndEnd = 1,
    StaffOperation = 2,
    PatientOperation = 3,
    BothOperation = 4,
    PatientLayDown = 5,
    PatientRotate = 6,
    BothOperationRotate = 7,
    BothOperationLayDown = 8,
    StaffScreenOperation = 9,
    StaffInteractStart = 10,
}

public enum DTProcedure
{
    None = 0,
    Registration = 1,
    PhysicalExam = 2,
    MedicalTest = 3,
    MedicalTreatment = 4,
}

public enum DialogFarBubbleTriggerType
{
    Checkin = 0,
    Doubt = 1,
    PositiveAppraisal = 2,
    NegativeAppraisal = 3,
    Rage = 4,
    NeedWaitingChair = 5,
    PatienceLossTerrible = 6,
}

/// <summary>
/// This enum is internal, like ExchangeCurrencyType and LoginStep, so it is visible only inside
/// this assembly.
/// </summary>
internal enum EarningType
{
    ResearchPoint = 0,
    OfflineDollar = 1,
}

internal enum ExchangeCurrencyType
{
    Dollar = 0,
    Soda = 1,
}

public enum FacilityState
{
    Recommand = 0,
    Built = 1,
    CanBuilt = 2,
    Locked = 3,
}

public enum FloatingTextType
{
    Money = 0,
    Diamond = 1,
    Hp = 2,
    Mp = 3,
    Exp = 4,
    Satisfaction = 5,
    Fatigue = 6,
    PositiveAppraise = 7,
    NegativeAppraise = 8,
    ResearchPoint = 9,
    AppraiseUI = 10,
    SliverCoin = 11,
}

public enum GuideModuleType
{
    /// <summary>
    /// Numbering starts at 1, so default(GuideModuleType), which is 0, matches no member; the same
    /// holds for ItemFrom, LeaveReason and WeakGuideModuleType.
    /// </summary>
    HospitalEntitle = 1,
    GPCConstructionGuide = 2,
    OpeningStory = 3,
    PharmacyNeeded = 4,
    PharmacyBuilt = 5,
    TasksAndDistricts = 6,
    UrgeToUrinate = 7,
    GovernmentSubsidy = 8,
    DoctorTired = 9,
    SodaStorm = 10,
    CrazyFlu = 11,
    TriageExpansion = 12,
    NewDTFunctionGuide = 13,
    ClaimCuredRewardGuide = 14,
    UnlockNewMap = 15,
    RoomRibbonCutting = 16,
    CuredMissionGuide = 17,
    CuredMissionComplete = 18,
    NewPatientAwareness = 19,
    PharmacyBuiltDialogueComplete = 20,
    StaffDevelopment = 21,
    StaffTraining = 22,
    SkillTraining = 23,
    SkillResearch = 24,
    ResearchPointClaim = 25,
    CleanUp = 26,
}

public enum IllnessState
{
    Locked = 0,
    CanResearch = 1,
    CanDeepResearch = 2,
    MaxLevel = 3,
}

public enum ItemFrom
{
    FromFacilityUpgradeView = 1,
    FromHospitalLevelUPView = 2,
}

public enum LeaveReason
{
    Cured = 1,
    Rage = 2,
}

internal enum LoginStep
{
    LoginToServer = 0,
    CheckUserData = 1,
    LoadUserData = 2,
}

public enum MsgBoxStyle
{
    YesNo = 0,
    OnlyYes = 1,
}

public enum PopupNotificationType
{
    Normal = 0,
    Warning = 1,
    Complete = 2,
}

public enum RedDotNotify
{
    None = 0,
    Mission = 1,
    DepartmentLevelReward = 2,
    ShopMain = 3,
}

public enum RedDotType
{
    Simple = 0,
    WithNum = 1,
}

public enum RewardSpaceType
{
    E_Canvas = 0,
    E_World = 1,
}

public enum RewardType
{
    E_Dollar = 0,
    E_Diamond = 1,
    E_Level = 2,
    E_CuredReward = 3,
    E_CuredRewardInScene = 4,
}

public enum SelectObjectType
{
    None = 0,
    Zone = 1,
    Patient = 2,
    PiggyBank = 3,
    LevelRibbonCutting = 4,
}

public enum ServiceDeviceType
{
    DoctorChair = 0,
    GPCPatientStool = 1,
    ExaminationBed = 2,
    NurseChair = 3,
    PatientStool = 4,
    MedicineRack = 5,
    NurseSeat = 6,
    InjectionChair = 7,
    InfusionBed = 8,
    DialysisMachine = 9,
    TherapyLounge = 10,
    BloodCellAnalyzer = 11,
    BiochemicalAnalyzer = 12,
    DNASequencer = 13,
    Toilet = 14,
    Sofa = 15,
    DartboardMat = 16,
    LazySofa = 17,
    TriageNurseSeat = 18,
    CleaningEquipmentCabinet = 19,
    Bench = 20,
    MobileXRayMachine = 21,
    MobileWorkbench = 22,
    FixedXRayMachine = 23,
    ImagingWorkbench = 24,
    SkullXRayMachine = 25,
    Screen = 26,
}

public enum ShoppingScrollIndex
{
    /// <summary>
    /// Members are listed from 3 down to 0, but only the values count, so DiamondShelf is 0 and
    /// OffLineShelf is 3 whatever the source order.
    /// </summary>
    OffLineShelf = 3,
    StudyQueueShelf = 2,
    MoneyShelf = 1,
    DiamondShelf = 0,
}

public enum SimulateWorldState
{
    None = 0,
    Loading = 1,
    Building = 2,
    InGame = 3,
}

public enum SkillState
{
    Locked = 0,
    CanUnlock = 1,
    CanUpgrade = 2,
    MaxLevel = 3,
}

public enum StaffOperateType
{
    None = 0,
    Training = 1,
    Promote = 2,
    MaxLevel = 3,
    Hire = 4,
    Unavailable = 5,
}

public enum StateBarUsage
{
    Health = 0,
    Mood = 1,
    Stamina = 2,
    ToiletNeed = 3,
}

public enum WaitingPosture
{
    Standing = 0,
    Sitting = 1,
    Crouch = 2,
    Lean = 3,
}

/// <summary>
/// Every nonzero member is a distinct power of two, so warnings combine with OR: LackZone |
/// LackStaff is 2 + 16 = 18, and None (0) means no bit is set. Without a [Flags] attribute,
/// ToString on such a combination prints the number rather than the names.
/// </summary>
public enum WarningType
{
    None = 0,
    IllnessLocked = 1,
    LackZone = 2,
    LackFacility = 4,
    LackFunction = 8,
    LackStaff = 16,
    QueueMaxLimit = 32,
}

public enum WeakGuideModuleType
{
    OpenMissionView = 1,
    MissionWeakGuide = 2,
    ZoneBuildWeakGuide = 3,
}

public enum ZoneGuideType
{
    E_Upgrade = 0,
    E_Build = 1,
}

public enum ZoneState
{
    /// <summary>
    /// E_None is 0, so a default or unset ZoneState reads as E_None rather than as any locked or
    /// unlocked state.
    /// </summary>
    E_None = 0,
    E_ParentLocked = 1,
    E_Locked = 2,
    E_CanUnlock = 3,
    E_Building = 4,
    E_PendingRibbonCutting = 5,
    E_Unlocked = 6,
}
