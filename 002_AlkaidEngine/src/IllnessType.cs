/// <summary>
/// Illness reward items. Their ids start above the ordinary items (1 to 7 and 800), so
/// RewardAnimationSystem shows any item id from the first one up as a cure reward.
/// </summary>
public enum IllnessType
{
    E_LightFluWithLeukorrheaMale = 1001,
}
