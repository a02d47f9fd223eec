using UnityEngine;

/// <summary>
/// 游戏内的Tag标签的含义
/// </summary>
public static class TagSettings
{
    /// <summary>
    /// 工厂根节点
    /// </summary>
    public static string FactoryMetaRoot = "FactoryMetaRoot";

    /// <summary>
    /// 主相机
    /// </summary>
    public static string MainCamera = "MainCamera";
}
