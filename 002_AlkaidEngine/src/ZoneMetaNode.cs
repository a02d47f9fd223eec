/*
 * Scene root of one zone. It holds the zone id and size, a warning UI socket and the decoration,
 * environment, build, locked and ribbon-cutting objects. It also holds the waiting checkpoint,
 * rest, queue and stroll points, the waiting area colliders, the child factory nodes and the trash
 * bins.
 */
using System.Collections.Generic;
using GameConfig;
using UnityEngine;

// ReSharper disable once CheckNamespace
[AddComponentMenu("")]
public class ZoneMetaNode : FactoryNode
{
    [SerializeField] private int                _zoneInstanceID;
    [SerializeField] public  ZoneSizeType       SizeType;
    public                   int                ZoneInstanceID => _zoneInstanceID;
    [SerializeField] public Transform           WarningUISocket;
    [SerializeField] public GameObject          DecorateNode;
    [SerializeField] public GameObject          EnvironmentNode;
    [SerializeField] public GameObject          BuildPlusNode;
    [SerializeField] public GameObject          LockedNode;
    [SerializeField] public GameObject          RibbonCuttingNode;
    [SerializeField] public Transform           WaitingCheckPoint;
    [SerializeField] public List<Transform>     RestPoints;
    [SerializeField] public List<Transform>     QueueWayPoints;
    [SerializeField] public List<BoxCollider>   WaitingAreaCollider;
    [SerializeField] public List<Transform>     StrollPoints;

    /// <summary>
    /// Returns the serialized list itself, so changes through it affect the zone's children.
    /// </summary>
    public List<FactoryNode> Children => _children;

    [SerializeField] private List<FactoryNode>  _children = new();
    [SerializeField] public  List<TrashBinConfig>     TrashBins  = new List<TrashBinConfig>();
}
