/*
 * Codes for every placeable facility kind, from consultation furniture and lab machines to decor,
 * seating and toilets, numbered 1 to 45 without gaps after None.
 */
namespace GameConfig
{

public enum FacilityType 
{
    None = 0,
    ConsultationSuit = 1,
    Computer = 2,
    EquipmentLocker = 3,
    Dossier = 4,
    ExamBed = 5,
    InspectionLamp = 6,
    DoctorChair = 7,
    /// <summary>
    /// This identifier contains a non-ASCII letter, which C# permits, so any code naming the member
    /// must use that exact character.
    /// </summary>
    Café = 8,
    Painting = 9,
    BigGreenPlants = 10,
    WaitingChair = 11,
    TrashCanOutside = 12,
    TrashCanInside = 13,
    NurseTable = 14,
    MedicalLocker = 15,
    NurseChair = 16,
    SmallGreenPlants = 17,
    Medicinetrolley = 18,
    TreatmentChair = 19,
    InfusionBed = 20,
    Cabinet = 21,
    Dialysis = 22,
    NurseStation = 23,
    TreatmentLounge = 24,
    XrayLamp = 25,
    ShadowlessLamp = 26,
    PhysiologicalMonitor = 27,
    DocDesk = 28,
    ExamWindow = 29,
    BloodAnalysis = 30,
    BloodChemistry = 31,
    DNAAnalysis = 32,
    ToiletRoom = 33,
    WashBasin = 34,
    Sofa = 35,
    NewsPapers = 36,
    DartsTarget = 37,
    GameConsole = 38,
    TriagePC = 39,
    Janitorscloset = 40,
    MobileXRay = 41,
    MobileDisplay = 42,
    FixedXRay = 43,
    ImageWorkstation = 44,
    SkullXRay = 45,
}
    
}
