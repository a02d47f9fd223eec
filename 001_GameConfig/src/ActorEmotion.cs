/*
 * Defines actor emotion codes; None, value 0, is its only member.
 */
namespace GameConfig
{

public enum ActorEmotion 
{
    None = 0,
}
    
}
