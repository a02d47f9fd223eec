using System.Collections.Generic;
using GameConfig;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class EditorOnlyStaffMetaNode : FactoryNode
{
    [SerializeField] public int Index;           // 职责节点索引
    [SerializeField] public bool Recurited;      // 是否被招募
    [SerializeField] public StaffType StaffType; // 职员类型

    /// <summary>
    /// Unlike StaffMetaNode, this editor-only node carries its own spawn position object.
    /// </summary>
    [SerializeField] public GameObject PositionGo; // 职员出生位置

    [SerializeField] public List<FacilityMetaNode> DependFacilityNodes; // 依赖设施节点
}
