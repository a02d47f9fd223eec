/*
 * On start, blanks this object's TextMeshPro label and registers it with the SimulateDirector
 * singleton through RegisterHospitalName.
 */
using GameBase;
using TMPro;
using UnityEngine;

/// <summary>
/// 把医院名字注册给 SimulateDirector 的小桥梁
/// </summary>
[RequireComponent(typeof(TextMeshPro))]
public class HospitalNameBridge : MonoBehaviour
{
    private void Start()
    {
        var label = GetComponent<TextMeshPro>();
        label.text = string.Empty; // 编辑器里随便摆，运行时覆盖
        Singleton<SimulateDirector>.Instance.RegisterHospitalName(label);
    }
}
