/// <summary>
/// Where the guide arrow sits next to the highlighted rect; the values are the styles of
/// GuideFunctionView.SetArrowStyle (1 below on the left, 3 above on the right).
/// </summary>
public enum HollowRectCornerType
{
    BottomLeft = 1,
    TopRight = 3,
}
