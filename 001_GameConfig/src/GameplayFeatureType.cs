/*
 * Codes for gameplay features such as soda, power, cleaning and missions, numbered 1 to 18 without
 * gaps after None at 0.
 */
namespace GameConfig
{

public enum GameplayFeatureType 
{
    None = 0,
    Soda = 1,
    Power = 2,
    Toilet = 3,
    Tired = 4,
    GovernmentSubsidies = 5,
    SodaSales = 6,
    Warning = 7,
    UnlockShop = 8,
    ExchangeSoda = 9,
    WorldMap = 10,
    StaffTraining = 11,
    Clean = 12,
    Coffee = 13,
    Aesthetics = 14,
    ResearchPointClaim = 15,
    ResearchLaboratory = 16,
    MissionButton = 17,
    MainMissionTarget = 18,
}
    
}
