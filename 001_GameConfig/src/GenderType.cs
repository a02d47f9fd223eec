namespace GameConfig
{

/// <summary>
/// Starts at 1, so default(GenderType) matches no member.
/// </summary>
public enum GenderType 
{
    Female = 1,
    Male = 2,
    RandomAll = 3,
}
    
}
