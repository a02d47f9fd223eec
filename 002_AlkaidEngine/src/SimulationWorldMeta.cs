/*
 * Scene root of the simulation, holding the center object, all factory nodes, patient spawn points
 * and waiting points per subdistrict, and X and Z bounds.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;

// ReSharper disable once CheckNamespace
[AddComponentMenu("")]
public class SimulationWorldMeta : MonoBehaviour
{
    // ReSharper disable once InconsistentNaming
    [ShowInInspector] public GameObject SceneCenterGo;

    [SerializeField] private List<FactoryNode> _nodes;

    /// <summary>
    /// Returns the serialized list itself, so callers share it.
    /// </summary>
    public List<FactoryNode> Nodes => _nodes;

    //患者刷新位置
    [SerializeField] public List<SpawnPointInfo> SpawnPointList;

    [SerializeField] public List<PatientWaitingPoint> PatientWaitingPoint;

    /// <summary>
    /// The bounds default to a square from -100 to 100.
    /// </summary>
    public float XAxisMax = 100f;
    public float XAxisMin = -100f;
    public float ZAxisMax = 100f;
    public float ZAxisMin = -100f;
}
