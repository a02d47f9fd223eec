using UnityEngine;

// ReSharper disable once CheckNamespace
public class EditorOnlyGameObject : MonoBehaviour
{
    /// <summary>
    /// The object removes itself as soon as it wakes, so it never takes part in play.
    /// </summary>
    private void Awake()
    {
        Destroy(gameObject);
    }
}
