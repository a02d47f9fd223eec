/*
 * Same level checks as facility unlocking, plus a fourth member, Specialillness.
 */
namespace GameConfig
{

public enum FacilityUpgradeConditionType 
{
    None = 0,
    ZoneLevel = 1,
    HospitalLevel = 2,
    RDlevel = 3,
    Specialillness = 4,
}
    
}
