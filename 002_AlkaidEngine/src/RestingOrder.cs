/*
 * Lists, for each resting activity, the activities to try next in order of priority. Each list
 * ends with the activity itself, so the other two come before a repeat. For example, after
 * PlayGame the order is ReadingPaper, Darts, then PlayGame.
 */
using System.Collections.Generic;
using GameConfig;

public static class RestingOrder
{
    /// <summary>
    /// Only the three resting activities have entries, so an indexer lookup with any other function
    /// type throws KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<ZoneFunctionType, List<ZoneFunctionType>>
        PriorityOrderDic = new()
        {
            {
                ZoneFunctionType.PlayGame,
                new List<ZoneFunctionType>()
                {
                    ZoneFunctionType.ReadingPaper,
                    ZoneFunctionType.Darts,
                    ZoneFunctionType.PlayGame
                }
            },
            {
                ZoneFunctionType.ReadingPaper,
                new List<ZoneFunctionType>()
                {
                    ZoneFunctionType.Darts,
                    ZoneFunctionType.PlayGame,
                    ZoneFunctionType.ReadingPaper
                }
            },
            {
                ZoneFunctionType.Darts,
                new List<ZoneFunctionType>()
                {
                    ZoneFunctionType.PlayGame,
                    ZoneFunctionType.ReadingPaper,
                    ZoneFunctionType.Darts
                }
            }
        };
}
