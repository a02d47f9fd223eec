/*
 * Runs a bandaging treatment. Organize resolves the staff, the therapy lounge's bed and staff
 * points, and the treatment chair and doctor desk. Execute walks the patient to the bed, switches
 * off its navigation, lays it on the bed and brings the staff over for a progress circle. It then
 * puts the patient back at the bed's interaction point with navigation restored, changes its
 * attachment and spends staff stamina. Payment, the patient's exit, the staff's return to its
 * chair, the finish flag and the call for the next patient follow in that order.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using GameConfig;
using GameProto;
using UnityEngine;

public class BandagingNode : DTNode
{
    private GameObject _doctorChair;
    private GameObject _examBed;
    private GameObject _examBedStaffInteractPos;
    private GameObject _examBedPatientInteractPos;
    private Facility   _treatmentChair;
    private Facility   _doctorDesk;

    public BandagingNode(DTNodeMeta dtNodeMeta)
    {
        FunctionType = dtNodeMeta.FunctionType;
        DTMetaNode = dtNodeMeta;
        _dtInitTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType).DtTime * 1000f;
    }

    public override void Organize()
    {
        foreach (var staffMeta in DTMetaNode.Staffs)
        {
            // Each staff entry overwrites _staff, so the last listed staff does the work.
            _staff = Zone.GetStaffByIndex(staffMeta.Index);
            _staffList.Add(_staff);
        }

        foreach (var devicePo in DTMetaNode.DeviceProviders)
        {
            if (devicePo.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.TherapyLounge))
            {
                // _examBed and _examBedPatientInteractPos both take PatientPos, so lying down and
                // standing up use the same object.
                _examBed = devicePo.PatientPos;
                _examBedStaffInteractPos = devicePo.StaffPos;
                _examBedPatientInteractPos = devicePo.PatientPos;
            }
        }

        foreach (var faciNode in DTMetaNode.Facilities)
        {
            var facility = Zone.GetFacilityByID(faciNode.FacilityInstanceID);
            BindFacility(facility);
        }

        Validate();
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        _patient = patient;
        _staff.AIType = ActorAIType.Working;
        patient.AIType = ActorAIType.DTPerforming;        
        await _patient.MoveToDestination(_examBedPatientInteractPos.transform.position, clt);
        // The agent is switched off before the patient is placed and rotated by transform, and one
        // frame passes before the placement.
        _patient.NavMeshAgent.enabled = false;
        await UniTask.NextFrame(clt);
        _patient.PlayAnimation(AnimationHash.Sleeping);
        _patient.RootTransform.position = _examBed.transform.position;
        _patient.RootTransform.root.rotation = _examBed.transform.rotation;

        await _staff.MoveToDestination(_examBedStaffInteractPos.transform.position, clt);
        _staff.RootTransform.rotation = _examBedStaffInteractPos.transform.rotation;

        _staff.PlayAnimation(AnimationHash.AS_Bandaging);

        var circle = GetAProgressCircle();
        circle.transform.position = _staff.InteractCircleSocket.transform.position;
        await circle.Wait(GetDTTime(), this, clt);
        _patient.RootTransform.position = _examBedPatientInteractPos.transform.position;
        // The agent is switched back on only after the patient is back at the interaction point.
        _patient.NavMeshAgent.enabled = true;
        _patient.ChangeAttachmentAfterTreatment();
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);

        ProcessPatientPayment();

        //患者离开
        PatientLeave();
        
        //返回
        await StaffReturnToChair(clt);

        _staff.PlayAnimation(AnimationHash.IdleToSitting);

        //DT结束 状态控制标识
        DTFinished();
        
        //呼叫下一个患者
        CallPatient();
    }

    float GetDTTime()
    {
        // Uses the staff bonus specific to the illness and the Treatment process; GetTotalTime
        // uses only the general bonus.
        return _dtInitTime / (1f + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.Config.IllnessType,
            ProcessType.Treatment) / 10000f);
    }

    public override float GetTotalTime()
    {
        return _dtInitTime / (1f + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }

    protected override void BindFacility(Facility facility)
    {
        // Other facility types are ignored, and the pricing needs both the chair and the desk
        // bound.
        switch (facility.FacilityType)
        {
            case FacilityType.TreatmentChair:
                _treatmentChair = facility;
                break;
            case FacilityType.DocDesk:
                _doctorDesk = facility;
                break;
        }
    }

    protected override void ProcessPatientPayment()
    {
        ProcessPatientPayment(_patient, GetTotalMoney());
    }

    public override int GetTotalMoney()
    {
        // For example, BandageFee 100 with bonuses 1000 + 1000 gives 100 × 1.2 × CurrencyMultiplier,
        // truncated.
        return (int)(_treatmentChair.GetAttributeByType(AttributeType.BandageFee) *
               (1.0f + (_doctorDesk.GetAttributeByType(AttributeType.RevenueIncrease) +
                        _staff.GetAttributeByType(AttributeType.MarketingExpert)) / 10000) * GameSystemUtils.CurrencyMultiplier);
    }

    protected override void DTFinished()
    {
        _staff.AIType = ActorAIType.Idle;

        _staff.PostProcessAfterDTFinished();
    }
}
