/*
 * Scene marker that names a facility instance by id; StaffGo is the spot staff walk to and face
 * when operating it.
 */
using GameConfig;
using Sirenix.OdinInspector;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class FacilityMetaNode : FactoryNode
{
    [SerializeField] public int _facilityInstanceID;

    public int FacilityInstanceID
    {
        set => _facilityInstanceID = value;
        get => _facilityInstanceID;
    }

    [SerializeField] public GameObject StaffGo;
}
