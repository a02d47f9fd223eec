/*
 * Holds a serialized list of MeshRenderer references set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshRenderCollector : MonoBehaviour
{
    [SerializeField] private List<MeshRenderer> _meshRenderers;
}
