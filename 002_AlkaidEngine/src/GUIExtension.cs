/*
 * Tints an Image by rank: three ranks get fixed RGB colours at full alpha, and every other
 * RankType value falls back to gray.
 */
using GameConfig;
using UnityEngine;
using UnityEngine.UI;

public static class GUIExtension
{
    public static void SetColorByRank(this Image image, RankType rankType)
    {
        switch (rankType)
        {
            case RankType.Blue:
                image.color = new Color(0.3647f, 0.4600f, 1f);
                break;
            case RankType.Purple:
                image.color = new Color(0.7370f, 0.3560f, 0.9529f);
                break;
            case RankType.Orange:
                image.color = new Color(0.9450f, 0.6900f, 0.2080f);
                break;
            //普通
            default:
                image.color = Color.gray;
                break;
        }
    }
}
