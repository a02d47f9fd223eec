/*
 * Serializable group of layered waiting point sets that belongs to one subdistrict.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
[Serializable]
public class PatientWaitingPoint
{
    [SerializeField] public int                         SubdistrictID;
    [SerializeField] public List<WaitingPointInfo>      WaitingPointInfoList;
}
