/*
 * Keeps a debug widget for each added patient on the warning canvas, updates every widget each
 * frame, and finds a patient's widget by reference to set its state text or release it. Only the
 * first widget that matches a patient is changed or released.
 */
using System.Collections.Generic;
using AlkaidEngine;
using DG.Tweening;
using UnityEngine;

[Update]
public class IllnessDebugSystem : GameSystem
{
    private Canvas _canvas;
    /// <summary>
    /// Widgets in the order they were added; PatientLeave removes entries.
    /// </summary>
    private List<IllnessDebugWidget> _debugWidges = new List<IllnessDebugWidget>(20);

    public override void Init()
    {
        _canvas = GameObject.FindWithTag("WarningMsgCanvas").GetComponent<Canvas>();
    }

    public void AddPatient(Patient patient)
    {
        var spawnHandle = ModuleLocator.GameObjectPool.SpawnSync("UP_IllnessDebugWidget", _canvas.transform);
        var illnessWidget = spawnHandle.GameObj.GetComponent<IllnessDebugWidget>();
        illnessWidget.SetWidgetContent(patient);
        illnessWidget.SpawnHandle = spawnHandle;
        illnessWidget.transform.localScale = Vector3.one;
        _debugWidges.Add(illnessWidget);
    }

    public void SetState(Patient patient, string state)
    {
        for (int i = 0; i < _debugWidges.Count; i++)
        {
            if (_debugWidges[i].Patient == patient)
            {
                _debugWidges[i].SetState(state);
                break;
            }
        }
    }

    public override void OnUpdate()
    {
        for (int i = 0; i < _debugWidges.Count; i++)
        {
            _debugWidges[i].OnUpdate();
        }
    }

    public void PatientLeave(Patient patient)
    {
        for (int i = 0; i < _debugWidges.Count; i++)
        {
            if (_debugWidges[i].Patient == patient)
            {
                _debugWidges[i].Release();
                // The widget is released before it is removed, and the loop stops at the first
                // match, so the shifted indices are never read.
                _debugWidges.RemoveAt(i);
                break;
            }
        }
    }
}
