/*
 * Side a dialogue appears on: Left is 1, Right is 2.
 */
namespace GameConfig
{

public enum DialogueDirection 
{
    Left = 1,
    Right = 2,
}
    
}
