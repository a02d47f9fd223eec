using Cysharp.Threading.Tasks;
using UnityEngine;
using DG.Tweening;
using GameConfig;
using UnityEngine.UI;

/// <summary>
/// 疾病流感特效
/// </summary>
public class IllnessPhenotype : AlkaidEngine.IMemory
{
    /// <summary>
    /// 表型
    /// </summary>
    public IllnessPhenotypeConfig IllnessPhenotypeConfig;

    /// <summary>
    /// 任务定期增加的间隔时间，单位秒
    /// </summary>
    public float IntervalTime;

    /// <summary>
    /// 累计秒
    /// </summary>
    public float AccumulatedTime;

    /// <summary>
    /// Resets only the accumulated time before pooled reuse; the config and interval keep their
    /// values.
    /// </summary>
    public void Clear()
    {
        AccumulatedTime = 0f;
    }
}
