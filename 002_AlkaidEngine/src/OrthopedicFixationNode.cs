/*
 * Runs an orthopedic fixation at a bed, performed by the staff member held in _staff. Organize
 * must run before Execute: it resolves the staff, the bed positions, and the X-ray lamp and doctor
 * desk facilities. Execute puts the patient on the bed and has the staff work behind a progress
 * circle. It then returns the patient to the floor, charges the fee, sends the patient on, seats
 * the staff and calls the next patient. Duration and fee scale with attributes given in
 * ten-thousandths.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;

/// <summary>
/// 骨部固定
/// </summary>
public class OrthopedicFixationNode : DTNode
{
    private GameObject _examBed;
    private GameObject _examBedPatientInteractPos;
    private GameObject _examBedStaffInteractPos;

    private Facility _docDesk;
    private Facility _xRayLamp;

    /// <summary>
    /// The configured DtTime is multiplied by 1000, so a DtTime of 5 gives a base of 5000 before
    /// efficiency bonuses.
    /// </summary>
    public OrthopedicFixationNode(DTNodeMeta dtNodeMeta)
    {
        FunctionType = dtNodeMeta.FunctionType;
        DTMetaNode = dtNodeMeta;
        _dtInitTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType)
            .DtTime * 1000f;
    }

    public override void Organize()
    {
        foreach (var staffMetaNode in DTMetaNode.Staffs)
        {
            // Every listed staff member joins _staffList, but _staff ends up as the last one
            // listed, and that is the one Execute drives.
            _staff = Zone.GetStaffByIndex(staffMetaNode.Index);
            _staffList.Add(_staff);
        }

        foreach (var deviceProviderDesc in DTMetaNode.DeviceProviders)
        {
            // Only the therapy lounge provider supplies positions: the bed pose, the patient's
            // step-up point and the staff's standing point.
            if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.TherapyLounge))
            {
                _examBed = deviceProviderDesc.PatientPos;
                _examBedPatientInteractPos = deviceProviderDesc.PatientInteractPos;
                _examBedStaffInteractPos = deviceProviderDesc.StaffPos;
            }
        }

        foreach (var facilityMetaNode in DTMetaNode.Facilities)
        {
            var facility = Zone.GetFacilityByID(facilityMetaNode.FacilityInstanceID);
            BindFacility(facility);
        }

        Validate();
    }

    /// <summary>
    /// Other facility types are ignored. GetTotalMoney needs both the lamp and the desk bound.
    /// </summary>
    protected override void BindFacility(Facility facility)
    {
        switch (facility.FacilityType)
        {
            case FacilityType.XrayLamp:
                _xRayLamp = facility;
                break;
            case FacilityType.DocDesk:
                _docDesk = facility;
                break;
        }
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        _patient = patient;

        _staff.AIType = ActorAIType.Working;
        patient.AIType = ActorAIType.DTPerforming;

        await _patient.MoveToDestination(_examBedPatientInteractPos.transform.position, clt);
        // The nav agent is switched off so the root can be placed onto the bed directly. A frame
        // passes before the root is moved.
        _patient.NavMeshAgent.enabled = false;
        await UniTask.NextFrame(clt);
        _patient.PlayAnimation(AnimationHash.Sleeping);
        _patient.RootTransform.position = _examBed.transform.position;
        _patient.RootTransform.root.rotation = _examBed.transform.rotation;

        await _staff.MoveToDestination(_examBedStaffInteractPos.transform.position, clt);
        _staff.RootTransform.rotation = _examBedStaffInteractPos.transform.rotation;
        _staff.PlayAnimation(AnimationHash.AS_PositiveBone);
        
        var pc = GetAProgressCircle();
        pc.transform.position = _staff.InteractCircleSocket.transform.position;
        // GetDTTime reads the current patient's illness, so it only works once _patient has been
        // set at the top of Execute.
        await pc.Wait(GetDTTime(), this, clt);

        // The patient is put back at the bed's interact point before the agent is re-enabled, so
        // navigation resumes from a spot the patient reached by walking.
        _patient.RootTransform.position = _examBedPatientInteractPos.transform.position;
        _patient.NavMeshAgent.enabled = true;
        _patient.ChangeAttachmentAfterTreatment();
        
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);

        ProcessPatientPayment();
        PatientLeave();
        
        await StaffReturnToChair(clt);
        _staff.PlayAnimation(AnimationHash.IdleToSitting);

        DTFinished();
        CallPatient();
    }

    public override float GetTotalTime()
    {
        // This uses the staff's general efficiency, not the illness-specific value, so it needs no
        // patient. With efficiency 2500, a base of 5000 becomes 5000 / 1.25 = 4000.
        return _dtInitTime / (1 + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }

    private float GetDTTime()
    {
        return _dtInitTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.Config.IllnessType, ProcessType.Diagnostic) / 10000f);
    }

    protected override void ProcessPatientPayment()
    {
        ProcessPatientPayment(_patient, GetTotalMoney());
    }

    public override int GetTotalMoney()
    {
        // The lamp's fee is raised by the desk bonus plus the staff's marketing bonus, both in
        // ten-thousandths. It is then multiplied by the currency multiplier and truncated. For
        // example, fee 100 with bonuses 1000 and 500 gives 100 × 1.15 = 115 before the multiplier.
        return (int)(_xRayLamp.GetAttributeByType(AttributeType.OrthoFee) * (1 +
                                                                              (_docDesk.GetAttributeByType(AttributeType.RevenueIncrease) +
                                                                               _staff.GetAttributeByType(AttributeType.MarketingExpert)) / 10000f) *
                     GameSystemUtils.CurrencyMultiplier);
    }

    protected override void DTFinished()
    {
        _staff.AIType = ActorAIType.Idle;
        _staff.PostProcessAfterDTFinished();
    }
}
