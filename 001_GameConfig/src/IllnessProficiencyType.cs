/*
 * Illness specialties numbered from 1; the default value 0 names no member.
 */
namespace GameConfig
{

public enum IllnessProficiencyType 
{
    Respiratory = 1,
    Digestive = 2,
    Surgical = 3,
}
    
}
