// Stand-in for Unity's TextAnchor: where a layout group places its children (the values the game sets).
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperCenter = 1,
        LowerCenter = 7,
    }
}
