/*
 * How a gameplay entry shows: Hide, the default 0, or ForeShow at 1.
 */
namespace GameConfig
{

public enum GameplayEntryStyleType 
{
    Hide = 0,
    ForeShow = 1,
}
    
}
