/*
 * Describes a work node in the scene: its index, function type, staff slots, device position
 * providers, and own and shared facilities. The node classes read Staffs, DeviceProviders,
 * Facilities and SharedFacilities while organizing. The Odin inspector shows the staff and
 * facility lists only when Group is ticked.
 */
using System;
using System.Collections.Generic;
using GameConfig;
using Sirenix.OdinInspector;
using UnityEngine;

// ReSharper disable once CheckNamespace
[AddComponentMenu("")]
public class DTNodeMeta : FactoryNode
{
    [SerializeField]
    public bool Group;

    [SerializeField]
    public int Index;

    [SerializeField]
    public ZoneFunctionType FunctionType;

    [SerializeField]
    [ShowIf("Group")]
    public List<StaffMetaNode> Staffs;

    [SerializeField]
    public List<DeviceProviderDesc> DeviceProviders;

    [SerializeField]
    [ShowIf("Group")]
    public List<FacilityMetaNode> SharedFacilities;

    [SerializeField]
    [ShowIf("Group")]
    public List<FacilityMetaNode> Facilities;
}

/// <summary>
/// Editor-side twin with the same fields, using editor-only staff and device entries and no ShowIf
/// conditions.
/// </summary>
public class EditorOnlyDTNodeMeta : FactoryNode
{
    [SerializeField]
    public bool Group;

    [SerializeField]
    public int Index;

    [SerializeField]
    public ZoneFunctionType FunctionType;

    [SerializeField]
    public List<EditorOnlyStaffMetaNode> Staffs;

    [SerializeField]
    public List<DeviceProviderDescEditorOnly> DeviceProviders;

    [SerializeField]
    public List<FacilityMetaNode> SharedFacilities;

    [SerializeField]
    public List<FacilityMetaNode> Facilities;
}
