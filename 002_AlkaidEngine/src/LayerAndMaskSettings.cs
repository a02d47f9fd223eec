/*
 * Looks up layer numbers by name once, at class initialization. LayermaskSettings shifts 1 by each
 * layer number to make a single-bit mask for physics queries, while LayerSettings keeps the plain
 * layer numbers, for example to compare with a GameObject's layer.
 */
using UnityEngine;

public static class LayermaskSettings
{
    public static readonly int ZoneMask = 1 << LayerMask.NameToLayer("Zone");
    public static readonly int PatientMask = 1 << LayerMask.NameToLayer("Patient");
    public static readonly int PiggyBankMask = 1 << LayerMask.NameToLayer("PiggyBank");
    public static readonly int LevelRibbonCuttingMask = 1 << LayerMask.NameToLayer("LevelRibbonCutting");
}

/// <summary>
/// 由于获得layer和获取layermask是两个Api，所以不能直接赋值操作
/// </summary>
public static class LayerSettings
{
    public static readonly int Patient = LayerMask.NameToLayer("Patient");
    public static readonly int PiggyBank = LayerMask.NameToLayer("PiggyBank");
    public static readonly int LevelRibbonCutting = LayerMask.NameToLayer("LevelRibbonCutting");
}
