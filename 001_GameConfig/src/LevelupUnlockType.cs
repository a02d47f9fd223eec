/*
 * What a level-up can unlock: a zone, a facility or a product.
 */
namespace GameConfig
{

public enum LevelupUnlockType 
{
    Zone = 1,
    Facility = 2,
    Product = 3,
}
    
}
