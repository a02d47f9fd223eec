/*
 * Facility function categories; None at 0 is the default value.
 */
namespace GameConfig
{

public enum FacilityFunctionType 
{
    None = 0,
    Base = 1,
    Fatigue = 2,
    Mood = 3,
    Aesthetics = 4,
    Waiting = 5,
    Clean = 6,
}
    
}
