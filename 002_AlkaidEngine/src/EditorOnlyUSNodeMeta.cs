/*
 * Editor-side twin of USNodeMeta with the same index, function type and facilities, but
 * editor-only device provider entries.
 */
using System.Collections.Generic;
using GameConfig;
using UnityEngine;

public class EditorOnlyUSNodeMeta : FactoryNode
{
    [SerializeField] public int Index;

    [SerializeField] public ZoneFunctionType FunctionType;

    [SerializeField] public List<DeviceProviderDescEditorOnly> DeviceProviders;

    [SerializeField] public List<FacilityMetaNode> Facilities;
}
