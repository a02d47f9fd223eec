/// <summary>
/// Audio asset names.
/// </summary>
public static class AudioName
{
    /// <summary>
    /// Each constant's value is exactly its own name, so the name itself is the asset key.
    /// </summary>
    public const string AU_Sound_Zone_RankUP = "AU_Sound_Zone_RankUP";
    public const string AU_Sound_Staff_Train = "AU_Sound_Staff_Train";
    public const string AU_Sound_Staff_Promote = "AU_Sound_Staff_Promote";
}
