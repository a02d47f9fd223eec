using GameConfig;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class EditorOnlyWaitingPoint : MonoBehaviour
{
    /// <summary>
    /// This is the posture for the waiting point this object marks in the scene.
    /// </summary>
    [SerializeField] public WaitingPosture PostureType;
}
