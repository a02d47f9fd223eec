/*
 * Scene marker for a staff slot; the node classes find its staff through Zone.GetStaffByIndex with
 * this Index.
 */
using System.Collections.Generic;
using GameConfig;
using Sirenix.OdinInspector;
using UnityEngine;

// ReSharper disable once CheckNamespace
[AddComponentMenu("")]
public class StaffMetaNode : FactoryNode
{
    [SerializeField] public int Index;           // 职责节点索引
    [SerializeField] public bool Recurited;      // 是否被招募
    [SerializeField] public StaffType StaffType; // 职员类型

    [SerializeField] public List<FacilityMetaNode> DependFacilityNodes; // 依赖设施节点
}
