/*
 * Body attachment points for effects, numbered 1 to 5 with no zero.
 */
namespace GameConfig
{

public enum EffectSocketType 
{
    Head = 1,
    Mouse = 2,
    Arse = 3,
    LeftHand = 4,
    RightHand = 5,
}
    
}
