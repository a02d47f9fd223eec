/*
 * When a collider on the patient layer enters, tells its patient bridge it entered the hospital
 * and reports a BI event.
 */
using UnityEngine;

public class HospitalGateTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerSettings.Patient)
        {
            other.GetComponent<PatientMonoBridge>().OnEnterHospital();
            BIReporter.OnEvent_patient_in_first();
        }
    }
}
