/*
 * Kinds of automatic regeneration; None at 0 is the default value.
 */
namespace GameConfig
{

public enum AutoRegenType 
{
    None = 0,
    Soda = 1,
    Stamina = 2,
}
    
}
