/*
 * Ways an illness can be unlocked; None at 0 is the default.
 */
namespace GameConfig
{

public enum IllnessUnlockConditionType 
{
    None = 0,
    HospitalLevel = 1,
    MainMission = 2,
    Research = 3,
    TimeOfNoon = 4,
}
    
}
