/*
 * Runs a physical exam. The patient lies on the exam bed, the staff inspects behind a progress
 * circle, and then both return at once: the staff to their spawn seat, the patient to the stool.
 * They then play a talking animation before payment and departure. PatientLeave is overridden to
 * finish the patient's action, start their next procedure and clear _patient. CallPatient is
 * overridden to serve the zone's first node instead of this one. After the patient leaves, a 2000
 * ms pause runs before the node is marked finished and the next patient is called.
 */
using System.Threading;
using UnityEngine;
using AlkaidEngine;
using GameBase;
using GameConfig;
using GameProto;
using Cysharp.Threading.Tasks;

public class InternalExamNode : DTNode
{
    private GameObject _doctorChair;
    private GameObject _examBedGo;
    private GameObject _squarestoolGo;
    private GameObject _examBedPatientInteractPos;
    private GameObject _examBedStaffInteractPos;
    private Facility _examBedFacility;
    private Facility _doctorChairFacility;

    public InternalExamNode(DTNodeMeta dtMetaNode)
    {
        // The function type is fixed here rather than read from the meta.
        FunctionType = ZoneFunctionType.InternalExam;
        DTMetaNode = dtMetaNode;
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
            // The stool is where the patient sits after the exam; the bed device supplies the
            // lying spot and both interact points.
            if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.GPCPatientStool))
            {
                _squarestoolGo = desc.PatientPos;
            }
            else if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.ExaminationBed))
            {
                _examBedGo = desc.PatientPos;
                _examBedPatientInteractPos = desc.PatientInteractPos;
                _examBedStaffInteractPos = desc.StaffPos;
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
            case FacilityType.ExamBed:
                _examBedFacility = facility;
                break;
            case FacilityType.DoctorChair:
                _doctorChairFacility = facility;
                break;
        }
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        _patient = patient;
        await _patient.MoveToDestination(_examBedPatientInteractPos.transform.position, clt);
        // The agent is disabled before the patient is snapped onto the bed.
        // PatientGobackToSquarestool re-enables it.
        _patient.NavMeshAgent.enabled = false;
        _patient.PlayAnimation(AnimationHash.Sleeping);
        _patient.RootTransform.position = _examBedGo.transform.position;
        _patient.RootTransform.rotation = _examBedGo.transform.rotation;
        await _staff.MoveToDestination(_examBedStaffInteractPos.transform.position, clt);
        _staff.RootTransform.rotation = _examBedStaffInteractPos.transform.rotation;
        await InternalExamPerform(clt);
        // The talking animations run one after the other, staff first and then patient, each
        // awaited to its end.
        await DTUitl.WaitForAnimationFinish(_staff, AnimationHash.SittingTalking, clt);
        await DTUitl.WaitForAnimationFinish(_patient, AnimationHash.SittingTalking, clt);
        ProcessPatientPayment();
        ProduceResearchPoint(_staff);
        _patient.DTActionFinish(FunctionType);
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);
        GameSystemLocator.DialogBubbleSystem.ShowDialogBubble(DialogBubbleTriggerType.PhysicalExamComplete, _staff, _patient);
        // _patient is null after this call, so later steps in this method read only _staff.
        PatientLeave();
        // The pause falls after the patient has left and before the staff turns idle, which delays
        // the next call by 2000 ms.
        await UniTask.Delay(2000, cancellationToken: clt);
        DTFinished();
        CallPatient();
        await UniTask.Yield();
    }

    protected override void CallPatient()
    {
        // Always uses the zone's first node, whichever node this is. Nothing happens when that
        // node is unavailable or no patient waits for it.
        var dtNode = Zone.DTNodes[0];
        if (!dtNode.IsAvailable()) return;
        var p = Zone.GetPatientInWaitingQueue(dtNode);
        if (p == null) return;
        // The call runs on the world cancellation token rather than this run's token, and it is
        // not awaited.
        dtNode.Execute(p, Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
    }

    private async UniTask InternalExamPerform(CancellationToken clt)
    {
        var progressCircle = GetAProgressCircle();
        progressCircle.transform.position = _staff.InteractCircleSocket.transform.position;
        _staff.PlayAnimation(AnimationHash.AS_Inspect);
        await progressCircle.Wait(GetDTTime(), this, clt);
        // Staff and patient return in parallel, and the method finishes when both have arrived.
        await UniTask.WhenAll(StaffGobackToChair(clt), PatientGobackToSquarestool(clt));
    }

    private async UniTask StaffGobackToChair(CancellationToken clt)
    {
        await _staff.MoveToDestination(_staff.BornTransform.position, clt);
        _staff.RootTransform.rotation = _staff.BornTransform.rotation;
        _staff.PlayAnimation(AnimationHash.Sitting);
    }

    private async UniTask PatientGobackToSquarestool(CancellationToken clt)
    {
        // The patient starts 300 ms after the staff and is moved off the bed to the interact point
        // before navigation is enabled again.
        await UniTask.Delay(300, cancellationToken: clt);
        _patient.RootTransform.position = _examBedPatientInteractPos.transform.position;
        _patient.NavMeshAgent.enabled = true;
        await _patient.MoveToDestination(_squarestoolGo.transform.position, clt);
        _patient.RootTransform.rotation = _squarestoolGo.transform.rotation;
        await DTUitl.WaitForAnimationFinish(_patient, AnimationHash.IdleToSitting, clt);
    }

    protected override void ProcessPatientPayment()
    {
        ProcessPatientPayment(_patient, GetTotalMoney());
    }

    protected override void PatientLeave()
    {
        _patient.DTActionFinish(FunctionType);
        _patient.ExecuteNextProcedure();
        _patient = null;
    }

    protected override void DTFinished()
    {
        _staff.AIType = ActorAIType.Idle;
        _staff.PostProcessAfterDTFinished();
    }

    private float GetDTTime()
    {
        // Uses the Diagnostic process type. Example: 15000 with an efficiency of 5000 gives 10000.
        return _dtInitTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.IllnessType, ProcessType.Diagnostic) / 10000f);
    }

    public override float GetTotalTime()
    {
        return _dtInitTime / (1 + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }

    public override int GetTotalMoney()
    {
        // The desk bonus and marketing are summed before dividing. Fee 200 with revenue 1500 and
        // marketing 500 gives 200 × 1.2 = 240 before the currency multiplier.
        return (int)(_examBedFacility.GetAttributeByType(AttributeType.ExamFee) *
                     (1f + (_doctorChairFacility.GetAttributeByType(AttributeType.RevenueIncrease) +
                         _staff.GetAttributeByType(AttributeType.MarketingExpert)) / 10000f) *
                     GameSystemUtils.CurrencyMultiplier);
    }
}
