namespace GameConfig
{

/// <summary>
/// Item ids of the ItemConfig table that are spent as costs.
/// </summary>
public enum ItemType 
{
    Diamond = 2,
    Key = 4, // research points: the skill research views show and check item 4 ("STAR跟研究点是同一个资源")
}
    
}
