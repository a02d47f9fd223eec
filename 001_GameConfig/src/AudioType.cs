/*
 * Audio format codes, with UNKNOWN at 0 as the default value.
 */
namespace GameConfig
{

public enum AudioType 
{
    UNKNOWN = 0,
    ACC = 1,
    AIFF = 2,
}
    
}
