/*
 * Kinds of level check that unlock a facility; None at 0 is the default.
 */
namespace GameConfig
{

public enum FacilityUnlockConditionType 
{
    None = 0,
    ZoneLevel = 1,
    HospitalLevel = 2,
    RDlevel = 3,
}
    
}
