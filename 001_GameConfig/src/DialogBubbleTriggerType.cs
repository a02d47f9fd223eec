/*
 * Lists the events that can raise a dialog bubble, covering patient check-in and waiting, mood and
 * appraisal, staff tasks, and facility work such as examining, treating, repairing and research.
 */
namespace GameConfig
{

/// <summary>
/// Values run 1 to 45 without gaps; data stores the number, so members must not be renumbered or
/// reordered.
/// </summary>
public enum DialogBubbleTriggerType 
{
    /// <summary>
    /// Because numbering starts at 1, a zero read from data matches no member, and Enum.IsDefined
    /// returns false for it.
    /// </summary>
    Checkin = 1,
    ThroughoutConsultation = 2,
    PhysicalExamComplete = 3,
    FunctionMissing = 4,
    IlnessIsLocked = 5,
    Doubt = 6,
    TreatmentComplete = 7,
    PositiveAppraisal = 8,
    NegativeAppraisal = 9,
    Rage = 10,
    AestheticsPositive = 11,
    AestheticsNegative = 12,
    NeedWaitingChair = 13,
    PatienceLossLight = 14,
    PatienceLossTerrible = 15,
    DoctorTired = 16,
    VisitJohn = 17,
    NeedToilet = 18,
    CleanCheckin = 19,
    DirtyCheckin = 20,
    BeautyCheckin = 21,
    UglyCheckin = 22,
    WaitingFacility = 23,
    WaitingZone = 24,
    OnlyWaitingZone = 25,
    WaitingSearchTreatment = 26,
    WaitingAllocateDoctor = 27,
    PreDoctor = 28,
    Wait = 29,
    Angry = 30,
    Lost = 31,
    SearchNextSelect = 32,
    Assign = 33,
    AssignStop = 34,
    CallPatient = 35,
    GetMedicine = 36,
    ReadyToTreatment = 37,
    SearchPatient = 38,
    CleanFacility = 39,
    MergeStaff = 40,
    MergeStaffFemale = 41,
    ExamineBubble = 42,
    TreatmentBubble = 43,
    RepairBubble = 44,
    CommonResearchBubble = 45,
}
    
}
