/// <summary>
/// What a red-dot key holds: a flag, or a number of points shown on the badge.
/// </summary>
public enum RedStateType
{
    Bool = 0,
    PointNum = 1,
}
