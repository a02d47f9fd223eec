/*
 * Serializable setup for one trash bin: its facility node, the box colliders marking its cleaning
 * area, and litter spawn positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
[Serializable]
public class TrashBinConfig
{
    [SerializeField] public FacilityMetaNode  TrashBinNode;
    [SerializeField] public List<BoxCollider> CleanAreaColliders;

    /// <summary>
    /// 垃圾袋在这里生成
    /// </summary>
    [SerializeField] public List<Vector3> LitterSpawnPos = new();
}
