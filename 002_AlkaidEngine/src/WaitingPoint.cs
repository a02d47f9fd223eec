/*
 * WaitingPoint is a serialized spot with a posture; WaitingSlot is runtime state tying one to the
 * patient assigned to it.
 */
using System;
using GameConfig;
using UnityEngine;

// ReSharper disable once CheckNamespace
[Serializable]
public class WaitingPoint
{
    [SerializeField] public WaitingPosture Posture;
    [SerializeField] public Transform      WaitingTransform;
}

public class WaitingSlot
{
    /// <summary>
    /// Set once the assigned patient has reached the spot.
    /// </summary>
    public bool               Reached;
    public Patient            Patient;
    public WaitingPoint       WaitingPoint;
}
