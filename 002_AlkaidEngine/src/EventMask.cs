/// <summary>
/// Distinct power-of-two flags, so several combine into one int with OR and are tested with AND.
/// </summary>
public static class EventMask
{
    public const int StaffTrained = 1;
    public const int StaffSkillLearn = 2;
    public const int ClaimResearchPoint = 4;
    public const int WatchedRefreshCandidateAD = 8;
    public const int WatchedGovernmentSubsidyAD = 16;
    public const int WatchedStaffDevelopmentAD = 32;
    public const int WatchedDoubleRPAD = 64;
}
