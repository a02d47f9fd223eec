using System.Collections.Generic;
using GameConfig;

/// <summary>
/// For each resting activity, the order in which to try the next one; the current activity is
/// always last, so staff rotate through the others first.
/// </summary>
public static class RestingOrder
{
    public static readonly Dictionary<ZoneFunctionType, List<ZoneFunctionType>>
        PriorityOrderDic = new()
        {
            {
                ZoneFunctionType.PlayGames,
                new List<ZoneFunctionType>()
                {
                    ZoneFunctionType.ReadingPaper,
                    ZoneFunctionType.ThrowingDarts,
                    ZoneFunctionType.PlayGames
                }
            },
            {
                ZoneFunctionType.ReadingPaper,
                new List<ZoneFunctionType>()
                {
                    ZoneFunctionType.ThrowingDarts,
                    ZoneFunctionType.PlayGames,
                    ZoneFunctionType.ReadingPaper
                }
            },
            {
                ZoneFunctionType.ThrowingDarts,
                new List<ZoneFunctionType>()
                {
                    ZoneFunctionType.PlayGames,
                    ZoneFunctionType.ReadingPaper,
                    ZoneFunctionType.ThrowingDarts
                }
            }
        };
}
