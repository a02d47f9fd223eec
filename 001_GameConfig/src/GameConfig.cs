/*
 * Named integer codes for game configuration: mission goals and categories, moods, staff, skills,
 * zones, shelves, ranks and unlock checks. Every member has an explicit value, so reordering
 * declarations leaves stored numbers unchanged, but renumbering breaks any saved or tabled data
 * that uses them. Most enums start at 1, which leaves default(T), zero, without a named member.
 * Only RankType, ZoneFunctionType and ZoneType name zero None, and ShelfType and ZoneSizeType give
 * zero a real member.
 */
namespace GameConfig
{

/// <summary>
/// Values run without gaps from 1 to 36, so a cast from any integer in that range gives a named
/// member.
/// </summary>
public enum MissionConditionType
{
    UpgradeFacilitiesNTimes = 1,
    TrainStaffNTimes = 2,
    PlayPathologyMinigameNTimes = 3,
    ResearchDiseaseNTimes = 4,
    ApplyForGovernmentSubsidiesNTimes = 5,
    UpgradeSpecificFacilityToLevelN = 6,
    BuildSpecificZoneID = 7,
    UpgradeSpecificZoneToRankN = 8,
    UpgradeNFacilitiesOfTypeInZoneIDToLevelM = 9,
    UpgradeNFacilitiesInZoneIDToLevelM = 10,
    UpgradeNFacilitiesInZoneID = 11,
    ConstructNSpecificTypeZones = 12,
    ConstructNSpecificTypeZonesToLevelM = 13,
    UpgradeNFacilitiesOfType = 14,
    UpgradeNFacilitiesOfTypeToLevelM = 15,
    RecruitmentNSpecificTypeStaffsInZoneID = 16,
    TrainingSpecificTypeStaffToLevelMInZoneID = 17,
    PromoteNStaffToLevelMInZoneID = 18,
    PromoteNEmployeesOfTypeToLevelM = 19,
    ResearchUnlockSpecificDisease = 20,
    ResearchUnlockNDiseases = 21,
    DeepResearchNDiseasesToLevelM = 22,
    CureNPatientsAccumulatively = 23,
    CureNPatientsWithSpecificTraitAccumulatively = 24,
    AccumulateNPositiveReviews = 25,
    AccumulateNSpecificTypeItems = 26,
    AccumulateNPositiveReviewsWithSpecificDisease = 27,
    EarnMoreThanNDollor = 28,
    UnlockCertainCount_Zone = 29,
    UnlockCertainCount_FacilityBase = 30,
    BuildLevelX_Facility = 31,
    QuarantineCertainCount_Illness = 32,
    KillInsiderCount = 33,
    KillInsider = 34,
    KillInsiderXTimes = 35,
    CompleteXNeighborhoodMission = 36,
}

/// <summary>
/// Four categories numbered 1 to 4. An unset MissionType field holds 0, which matches none of them.
/// </summary>
public enum MissionType
{
    Main = 1,
    Commission = 2,
    Daily = 3,
    Weekly = 4,
}

public enum MoodType
{
    Normal = 1,
    Appreciate = 2,
    Happy = 3,
    Helpless = 4,
    Doubt = 5,
    Lamp = 6,
    Displease = 7,
    Rage = 8,
    Sad = 9,
    Dizziness = 10,
    Toilet = 11,
}

public enum PersonalityType
{
    Calmness = 1,
    Goodness = 2,
}

public enum ProcessType
{
    Diagnostic = 1,
    Examination = 2,
    Treatment = 3,
    Emergency = 4,
    Inpatient = 5,
    Triage = 6,
}

/// <summary>
/// None is 0 and so doubles as the default. The colour tiers follow as 1, 2, 3, so numeric order
/// can rank them.
/// </summary>
public enum RankType
{
    None = 0,
    Blue = 1,
    Purple = 2,
    Orange = 3,
}

/// <summary>
/// Zero is OffLineShelf, so an uninitialised ShelfType reads as that shelf rather than as an
/// unnamed value.
/// </summary>
public enum ShelfType
{
    OffLineShelf = 0,
    StudyQueueShelf = 1,
    MoneyShelf = 2,
    SilverCoinShelf = 3,
    DiamondShelf = 4,
}

public enum SkillAttributeType
{
    DepartmentExpert = 1,
    ProcessExpert = 2,
    CompassionateDoctor = 3,
    MarketingExpert = 4,
    FitnessEnthusiast = 5,
    CoffeeConnoisseur = 6,
    SodaLover = 7,
    NewspaperAficionado = 8,
    GamingExpert = 9,
    DartsMaster = 10,
    WorkEnthusiast = 11,
    CleaningHobbyist = 12,
    CleaningExpert = 13,
}

public enum SkillType
{
    SpecializedSkills = 1,
    ProcessControl = 2,
    PatientCommunication = 3,
    LeisureLifestyle = 4,
    ClinicSupport = 5,
}

public enum StaffType
{
    Doctor = 1,
    TriageNurse = 2,
    ExamNurse = 3,
    TreatmentNurse = 4,
    Cleaner = 5,
    SupportCrew = 6,
    ExamDoc = 7,
    TreatmentDoc = 8,
}

public enum TextType
{
    KeepOrder = 1,
    PacifyPeople = 2,
    Whine = 3,
}

/// <summary>
/// None at 0 is the default. The functions run without gaps from 1 to 26.
/// </summary>
public enum ZoneFunctionType
{
    None = 0,
    Consulation = 1,
    Ausculation = 2,
    InternalExam = 3,
    Dispensing = 4,
    MixDispense = 5,
    Injection = 6,
    Infusion = 7,
    Dialysis = 8,
    Bandaging = 9,
    OrthopedicFixation = 10,
    GeneralSurgery = 11,
    Triage = 12,
    BloodTest = 13,
    BMP = 14,
    DNATest = 15,
    SkeletalXR = 16,
    NormalXR = 17,
    SkullXR = 18,
    RelieveOneself = 19,
    ReadingPaper = 20,
    Darts = 21,
    PlayGame = 22,
    Clean = 23,
    TriageMask = 24,
    MedicalEquipmentType = 25,
    Consumable = 26,
}

public enum ZoneInitStateType
{
    Built = 1,
    Unbuilt = 2,
}

/// <summary>
/// Samll is 0 and the default. Values rise with size, so Samll &lt; Medium &lt; Large holds
/// numerically.
/// </summary>
public enum ZoneSizeType
{
    Samll = 0,
    Medium = 1,
    Large = 2,
}

/// <summary>
/// None at 0 marks no zone type and is the default. Real zone types are 1 to 15.
/// </summary>
public enum ZoneType
{
    None = 0,
    Triage = 1,
    GPClinic = 2,
    Pharmacy = 3,
    TreatmentRoom = 4,
    ProcedureRoom = 5,
    ClinicalLab = 6,
    XrayRoom = 7,
    Restroom = 8,
    StaffLounge = 9,
    PathologyLab = 10,
    JanitorsCloset = 11,
    MaintenanceRoom = 12,
    ExtendZone = 13,
    Main = 14,
    Inpatient_Diagnosis_Treatment = 15,
}

public enum ZoneUnlockCheckType
{
    HospitalLevel = 1,
    RDLevel = 2,
}

}
