/// <summary>
/// Passed to ShopView as the shelf index to scroll to (the same indices ItemShortfallView passes).
/// </summary>
public enum ResourceType
{
    Diamond = 0,
    Gold = 1,
}
