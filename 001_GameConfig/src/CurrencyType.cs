/*
 * Currency codes stored as numbers; None at 0 is the default.
 */
namespace GameConfig
{

public enum CurrencyType 
{
    None = 0,
    Gold = 1,
    Diamond = 2,
    ResearchPoint = 3,
    Reputation = 4,
    SilverCoin = 5,
    Soda = 6,
}
    
}
