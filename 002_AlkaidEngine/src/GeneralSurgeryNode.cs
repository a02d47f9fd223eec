/*
 * Runs a surgical treatment. The patient walks to the therapy lounge and is laid on it with
 * navigation turned off. The staff member performs the procedure behind a progress circle. The
 * patient is then put back at the interact point and sent on while the staff walks back to the
 * chair. Organize must run first to bind the staff, the lounge positions and the shadowless lamp
 * that sets the fee.
 */
using System.Threading;
using UnityEngine;
using AlkaidEngine;
using GameBase;
using GameConfig;
using GameProto;
using Cysharp.Threading.Tasks;
using UnityEngine.AI;

public class GeneralSurgeryNode : DTNode
{
    private GameObject _doctorChair;
    private GameObject _examBed;
    private GameObject _examBedStaffInteractPos;
    private GameObject _examBedPatientInteractPos;
    private Facility _doctorDesk;
    private Facility _shadowlessLamp;

    public GeneralSurgeryNode(DTNodeMeta dtNodeMeta)
    {
        FunctionType = dtNodeMeta.FunctionType;
        DTMetaNode = dtNodeMeta;
        // DtTime from the table, multiplied by 1000, is the unscaled procedure length.
        _dtInitTime = Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType).DtTime * 1000f;
    }

    public override void Organize()
    {
        foreach (var meta in DTMetaNode.Staffs)
        {
            _staff = Zone.GetStaffByIndex(meta.Index);
            _staffList.Add(_staff);
        }

        foreach (var desc in DTMetaNode.DeviceProviders)
        {
            if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.TherapyLounge))
            {
                // _examBed and _examBedPatientInteractPos both take PatientPos, so the patient
                // walks to the same point that they are later snapped to.
                _examBed = desc.PatientPos;
                _examBedStaffInteractPos = desc.StaffPos;
                _examBedPatientInteractPos = desc.PatientPos;
            }
        }

        foreach (var meta in DTMetaNode.Facilities)
        {
            var facility = Zone.GetFacilityByID(meta.FacilityInstanceID);
            BindFacility(facility);
        }

        Validate();
    }

    protected override void BindFacility(Facility facility)
    {
        switch (facility.FacilityType)
        {
            case FacilityType.ShadowlessLamp:
                _shadowlessLamp = facility;
                break;
            case FacilityType.DocDesk:
                _doctorDesk = facility;
                break;
        }
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        _patient = patient;
        _staff.AIType = ActorAIType.Working;
        patient.AIType = ActorAIType.DTPerforming;
        await _patient.MoveToDestination(_examBedPatientInteractPos.transform.position, clt);
        _patient.PlayAnimation(AnimationHash.Sleeping);
        // The agent is disabled so that it does not override the direct RootTransform placement on
        // the bed. It is enabled again only after the patient is moved off.
        _patient.NavMeshAgent.enabled = false;
        
        await UniTask.NextFrame(clt);
        _patient.RootTransform.position = _examBed.transform.position;
        // Rotation is written on the hierarchy root, while position is written on RootTransform
        // itself.
        _patient.RootTransform.root.rotation = _examBed.transform.rotation;
        await _staff.MoveToDestination(_examBedStaffInteractPos.transform.position, clt);
        _staff.RootTransform.rotation = _examBedStaffInteractPos.transform.rotation;
        _staff.PlayAnimation(AnimationHash.AS_GeneralSurgicalProcedures);
        var progressCircle = GetAProgressCircle();
        progressCircle.transform.position = _staff.InteractCircleSocket.transform.position;
        // Example: _dtInitTime 12000 with a treatment efficiency of 2000 gives 12000 / 1.2 =
        // 10000.
        await progressCircle.Wait(GetDTTime(), this, clt);
        _patient.RootTransform.position = _examBedPatientInteractPos.transform.position;
        _patient.NavMeshAgent.enabled = true;
        // Attachments change only once the procedure is over and the patient is standing at the
        // interact point again.
        _patient.ChangeAttachmentAfterTreatment();
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);
        ProcessPatientPayment();
        // The patient leaves before the staff walks back. The node is marked finished and the next
        // patient is called only after the staff has sat down.
        PatientLeave();
        await StaffReturnToChair(clt);
        _staff.PlayAnimation(AnimationHash.IdleToSitting);
        DTFinished();
        CallPatient();
    }

    public override float GetTotalTime()
    {
        // Estimate from the plain efficiency attribute; Execute instead uses the illness-specific
        // treatment total.
        return _dtInitTime / (1 + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }

    private float GetDTTime()
    {
        return _dtInitTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.Config.IllnessType, ProcessType.Treatment) / 10000f);
    }
    
    protected override void ProcessPatientPayment()
    {
        ProcessPatientPayment(_patient, GetTotalMoney());
    }
    
    public override int GetTotalMoney()
    {
        // The fee comes from the lamp alone, scaled only by the marketing bonus. Lamp fee 300 with
        // marketing 1000 gives 330 before the currency multiplier.
        return (int)(_shadowlessLamp.GetAttributeByType(AttributeType.GeneralSurgeryFee) *
                     (1f + _staff.GetAttributeByType(AttributeType.MarketingExpert) / 10000f) *
                     GameSystemUtils.CurrencyMultiplier);
    }

    protected override void DTFinished()
    {
        _staff.AIType = ActorAIType.Idle;
        _staff.PostProcessAfterDTFinished();
    }
}
