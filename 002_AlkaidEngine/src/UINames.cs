/// <summary>
/// Prefab names of UI widgets.
/// </summary>
public static class UINames
{
    public const string UP_FacilityItemWidget = "UP_FacilityItemWidget";
    public const string P_RecruitmentItemWidget = "P_RecruitmentItemWidget";
}
