/*
 * Recurring event kinds numbered from 1; the default value 0 names no member.
 */
namespace GameConfig
{

public enum CycleEventFunction 
{
    GovernmentSubsidies = 1,
    SodaSales = 2,
    DevelopmentProject = 3,
}
    
}
