/*
 * Actor kinds numbered from 1, so the default value 0 names no member.
 */
namespace GameConfig
{

public enum ActorType 
{
    Staff = 1,
    Patient = 2,
    Police = 3,
}
    
}
