/*
 * Serializable inspector data. DeviceProviderDesc groups the staff, patient, patient-interaction
 * and effect objects for one position type; the editor-only variant pairs a position type with a
 * single object.
 */
using System;
using GameConfig;
using UnityEngine;
/// <summary>
/// 运营环节中需要放置设备的区域
/// </summary>
[Serializable]
public class DeviceProviderDesc
{
    [SerializeField] public DTPosType PosType;
    [SerializeField] public GameObject StaffPos;
    [SerializeField] public GameObject PatientPos; //医护人员和病人站立的位置
    [SerializeField] public GameObject PatientInteractPos;//患者进行交互的位置
    [SerializeField] public GameObject MiscGo;//设备动画需要使用的特效挂点之类

}

[Serializable]
public class DeviceProviderDescEditorOnly
{
    [SerializeField] public DTPosType PosType;
    [SerializeField] public GameObject PosGo;
}
