/// <summary>
/// Item ids of the ItemConfig table (6 is the research key, GameConfig.ItemType.Key).
/// </summary>
public enum ItemID
{
    Gold = 1,
    Diamond = 2,
    Reputation = 3,
    ResearchPoint = 4,
    GenePoint = 5,
    Soda = 7,
}
