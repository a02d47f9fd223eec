namespace GameConfig
{

/// <summary>
/// Item ids of the ItemConfig table that are spent as costs.
/// </summary>
public enum ItemType 
{
    Diamond = 2,
    Key = 6,
}
    
}
