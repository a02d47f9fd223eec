/*
 * Editor-side zone record with its instance id, readable only through ZoneInstanceID, its size
 * type, and trash bin setups that start as an empty list.
 */
using System.Collections.Generic;
using GameConfig;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class EditorOnlyZoneMetaNode : FactoryNode
{
    [SerializeField] private int            _zoneInstanceID;
    [SerializeField] public  ZoneSizeType   SizeType;
    public                   int            ZoneInstanceID => _zoneInstanceID;
    [SerializeField] public  List<TrashBinConfig>    TrashBins  = new List<TrashBinConfig>();
}
