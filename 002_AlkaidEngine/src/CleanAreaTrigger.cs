/*
 * Forwards patients entering or leaving this trigger volume to their PatientMonoBridge, with the
 * owning trash bin on entry and this trigger's id both ways.
 */
using UnityEngine;

public class CleanAreaTrigger : MonoBehaviour
{
    private TrashBinFacility _trashBin;
    private int _triggerId;
    
    private void Awake()
    {
        // The instance id is unique per object, so overlapping clean areas can be told apart on
        // exit.
        _triggerId = GetInstanceID();
    }

    public void SetOwner(TrashBinFacility trashBin)
    {
        _trashBin = trashBin;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerSettings.Patient)
        {
            PatientMonoBridge mine = other.GetComponent<PatientMonoBridge>();
            if (null != mine)
            {
                mine.OnEnterCleanArea(_trashBin, _triggerId);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerSettings.Patient)
        {
            PatientMonoBridge mine = other.GetComponent<PatientMonoBridge>();
            if (null != mine)
            {
                mine.OnExitCleanArea(_triggerId);
            }
        }
    }
}
