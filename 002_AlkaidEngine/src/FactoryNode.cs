using UnityEngine;

// ReSharper disable once CheckNamespace
public abstract class FactoryNode : MonoBehaviour
{
}
