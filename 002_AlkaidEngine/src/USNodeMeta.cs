/*
 * Scene description of a node with an index, function type, device providers and facilities,
 * without the staff, group flag or shared facilities of DTNodeMeta.
 */
using System.Collections.Generic;
using GameConfig;
using Sirenix.OdinInspector;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class USNodeMeta : FactoryNode
{
    [SerializeField] public int Index;

    [SerializeField] public ZoneFunctionType FunctionType;

    [SerializeField] public List<DeviceProviderDesc> DeviceProviders;

    [SerializeField] public List<FacilityMetaNode> Facilities;
}
