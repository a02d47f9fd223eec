/*
 * Serializable list of patient spawn transforms for one subdistrict.
 */
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
[System.Serializable]
public class SpawnPointInfo
{
    [SerializeField] public int                 SubdistrictID;
    [SerializeField] public List<Transform>     SpawnPosList;
}
