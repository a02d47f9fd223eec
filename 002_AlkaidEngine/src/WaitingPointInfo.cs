/*
 * Serializable set of waiting points tagged with a layer number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
[Serializable]
public class WaitingPointInfo
{
    [SerializeField] public int                 Layer;
    [SerializeField] public List<WaitingPoint>  WaitingPointList;
}
