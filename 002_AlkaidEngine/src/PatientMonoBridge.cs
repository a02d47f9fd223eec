/*
 * Links a patient's scene object to its Patient model. Selection, hospital-entry and clean-area
 * trigger callbacks are forwarded to the Patient given through SetPatient. Effect sockets are
 * looked up by type, and the before/after treatment attachments and a night-mode shader keyword
 * are toggled on the object. SetPatient must run before any forwarding method, because those
 * methods dereference _patient.
 */
using System.Collections.Generic;
using AlkaidEngine;
using Sirenix.Utilities;
using UnityEngine;

/// <summary>
/// Serializable so the socket list can be filled in the inspector as type/object pairs.
/// </summary>
[System.Serializable]
public class EffectSocket
{
    public GameConfig.EffectSocketType SocketType;
    public GameObject Socket;
}

public class PatientMonoBridge : MonoBehaviour
{
    private Patient            _patient;
    [SerializeField] private List<EffectSocket> _effectSockets;
    
    [SerializeField] public GameObject DTStartAttachment;
    [SerializeField] public GameObject DTEndAttachment;
    
    private Material           _material;

    
    private void OnEnable()
    {
        // 当病人对象激活时, 也激活附属物体
        if (DTStartAttachment != null && !DTStartAttachment.activeSelf)
        {
            DTStartAttachment.SetActive(true);
        }
        
        // The end attachment is hidden on every enable, so each activation starts with only the
        // pre-treatment attachment showing; AfterTreatment swaps the two.
        if (DTEndAttachment != null)
        {
            DTEndAttachment.SetActive(false);
        }
    }

    public void AfterTreatment()
    {
        if (DTStartAttachment != null)
        {
            DTStartAttachment.SetActive(false);
        }

        if (DTEndAttachment != null)
        {
            DTEndAttachment.SetActive(true);
        }

    }
    
    public void SetPatient(Patient patient)
    {
        _patient = patient;
    }

    public void OnSelect()
    {
        GameSystemLocator.PatientSystem.SelectAPatient(_patient);
    }

    public void OnEnterHospital()
    {
        // Only a patient in the DTPerforming state enters the hospital here; any other state
        // ignores the callback.
        if (_patient.AIType == ActorAIType.DTPerforming)
        {
            _patient.EnterHospital();
            return;
        }
    }

    public GameObject GetSocket(GameConfig.EffectSocketType socketType)
    {
        // A linear search: the first entry with a matching type wins, and null is returned when
        // none matches.
        for (int i = 0; i < _effectSockets.Count; ++i)
        {
            if (_effectSockets[i].SocketType == socketType)
            {
                return _effectSockets[i].Socket;
            }
        }

        return null;
    }

    public void OnEnterCleanArea(TrashBinFacility trashBin, int triggerId)
    {
        _patient.OnEnterCleanArea(trashBin, triggerId);
    }

    public void OnExitCleanArea(int triggerId)
    {
        _patient.OnExitCleanArea(triggerId);
    }

    public void EnableNightMode()
    {
        GetComponentsInChildren<Renderer>().ForEach(r =>
        {
            // Renderer.material gives each renderer its own material instance, so the keyword
            // changes only this patient's renderers.
            r.material.EnableKeyword("_NightMode");
        });
    }

    public void DisableNightMode()
    {
        GetComponentsInChildren<Renderer>().ForEach(r =>
        {
            r.material.DisableKeyword("_NightMode");
        });
    }
}
