namespace GameConfig
{

/// <summary>
/// Starts at 1, so default(GenderType) matches neither member.
/// </summary>
public enum GenderType 
{
    Female = 1,
    Male = 2,
}
    
}
