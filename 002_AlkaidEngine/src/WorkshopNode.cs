/*
 * Holds a workshop's id, scene objects and position, with empty upgrade, build and spawn hooks
 * that subclasses can override.
 */
using UnityEngine;

public class WorkshopNode
{
    public int Id { get; set; }

    public GameObject SceneRoot { get; set; }

    public GameObject FacilityGo { get; set; }

    public Vector3 Position { get; set; }

    #region  生命周期

    protected virtual void OnUpgrade()
    {
    }

    protected virtual void OnBuilt()
    {
    }

    protected virtual void OnSpawned()
    {
    }

    #endregion
}
