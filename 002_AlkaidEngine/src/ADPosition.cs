/// <summary>
/// 广告位
/// </summary>
public static class ADPosition
{
    /// <summary>
    /// The values are literal strings rather than numbers, so any code that matches a placement
    /// compares this exact text, and editing a value changes what it matches.
    /// </summary>
    public const string OfflineReward = "离线双倍奖励";
    public const string DoubleDiamond = "双倍钻石";
    public const string Soda = "苏打";
    public const string GovernmentSubsidy = "政府补贴";
    public const string RefreshCandidate = "刷新候选人";
    public const string SkillResearchSpeedUp = "技能研究加速";
    public const string FinishSkillTraining = "完成技能训练";
    public const string DevelopmentProject = "技能培训项目";
    public const string DoubleRP = "双倍研究点";
}
