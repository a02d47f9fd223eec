/*
 * Runs the dispensing step. The patient sits while the staff goes to a waiting point, takes a
 * cabinet from the zone's shared cabinet queue, dispenses behind a progress circle, releases the
 * cabinet and returns to its seat. After a talking clip the patient plays a drinking clip, whose
 * length also drives a health change. The fee is then paid and the patient leaves. The same node
 * serves Dispensing and MixDispense, and GetTotalMoney picks the fee attribute by function type.
 * Organize must run before Execute.
 */
using UnityEngine;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using System.Threading;


/// <summary>
/// 对应DTID=4(开药接种)
/// </summary>
public class DispensingNode : DTNode
{
    GameObject _patientChair;
    Facility _cabineFacility;//药柜设施
    Facility _nurseTableFacility;//开药台设施见MetaNode.Facilities.Index=2
    GameObject _staffWaitingPosGo;//医生站立区域

    /// <summary>
    /// Fetched in Organize by zone id and Cabinet, so it is shared with the zone's other nodes.
    /// </summary>
    SharedFacilityQueue _sharedFacilityQueue;

    public DispensingNode(DTNodeMeta dtMetaNode)
    {
        FunctionType = dtMetaNode.FunctionType;
        DTMetaNode = dtMetaNode;
        _dtInitTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType).DtTime * 1000f;
    }

    public override void Organize()
    {
        // Here the queue is fetched at the start of Organize, whereas DNATestingNode fetches its
        // queue after Validate.
        _sharedFacilityQueue = GameSystemLocator.SharedFacilitySystem.GetSharedFacilityQueue(
            new System.ValueTuple<int, FacilityType>(Zone.Id, FacilityType.Cabinet));
        foreach (var staffNode in DTMetaNode.Staffs)
        {
            _staff = Zone.GetStaffByIndex(staffNode.Index);
            _staffList.Add(_staff);
        }

        foreach (var desc in DTMetaNode.DeviceProviders)
        {
            if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.PatientStool))
            {
                _patientChair = desc.PatientPos;
            }
            else if (desc.PosType == DTPosType.StaffInteractStart)
            {
                _staffWaitingPosGo = desc.MiscGo;
            }
        }

        foreach (FacilityMetaNode meta in DTMetaNode.Facilities)
        {
            var facility = Zone.GetFacilityByID(meta.FacilityInstanceID);
            BindFacility(facility);
        }

        // Seeds _cabineFacility from the first shared facility so pricing works before any run;
        // Execute replaces it with the queued cabinet.
        _cabineFacility = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(DTMetaNode.SharedFacilities[0].FacilityInstanceID);
        Validate();
    }
    protected override void BindFacility(Facility facility)
    {
        // Only the nurse table is bound from the node's own list; the cabinet comes through the
        // shared facilities.
        if (facility.FacilityType == FacilityType.NurseTable)
        {
            _nurseTableFacility = facility;
        }
    }
    public async override UniTask Execute(Patient patient, CancellationToken clt)
    {
        _patient = patient;
        _staff.AIType = ActorAIType.Working;
         _patient.AIType = ActorAIType.DTPerforming;
        
        patient.PlayAnimation(AnimationHash.Walking);
        await patient.MoveToDestination(_patientChair.transform.position, clt);
        patient.RootTransform.rotation = _patientChair.transform.rotation;
        patient.PlayAnimation(AnimationHash.Sitting);

        //先走到医生的等待点
        await _staff.MoveToDestination(_staffWaitingPosGo.transform.position, clt);
        _staff.RootTransform.rotation = _staffWaitingPosGo.transform.rotation;


        // Waits until a cabinet is free; clt cancels the wait.
        var facility = await _sharedFacilityQueue.GetFacilityForStaff(_staff, clt);
        _cabineFacility = facility;
        var medicalCabinetTrans = _cabineFacility.MetaNode.StaffGo.transform;
        
        await _staff.MoveToDestination(medicalCabinetTrans.position, clt);

        _staff.RootTransform.rotation = medicalCabinetTrans.rotation;

        _staff.PlayAnimation(AnimationHash.AS_Dispensing);

        var bar = GetAProgressCircle();
        bar.gameObject.transform.position = _staff.InteractCircleSocket.position;

        float dispenseTime = GetDTTime();
        // Stamina is charged with the dispense duration up front, before the progress wait starts.
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast, false, (int)dispenseTime);
        await bar.Wait(dispenseTime, this, clt);
        // Released right after dispensing so other staff can use the cabinet during the walk back.
        _sharedFacilityQueue.ReleaseFacility(_cabineFacility);
        await _staff.MoveToDestination(_staff.BornTransform.position, clt);
        _staff.RootTransform.rotation = _staff.BornTransform.rotation;
        await DTUitl.WaitForAnimationFinish(_staff, AnimationHash.SittingTalking, clt);
        await DrinkingMedicine(clt);
        // Payment comes before PatientLeave, which clears _patient.
        ProcessPatientPayment();

        ProduceResearchPoint(_staff);

        PatientLeave();
        DTFinished();
        CallPatient();
    }

    float GetDTTime()
    {
        return _dtInitTime / (1f + _staff.GetTotalTimeAttribute(
            AttributeType.EfficiencyPercentage, _patient.Illness.IllnessType, ProcessType.Treatment) / 10000f);
    }

    protected override void ProcessPatientPayment()
    {
        ProcessPatientPayment(_patient, GetTotalMoney());
    }

    protected override void DTFinished()
    {
        _staff.AIType = ActorAIType.Idle;
        _staff.PostProcessAfterDTFinished();
    }

    /// <summary>
    /// 病人喝药
    /// </summary>
    async UniTask DrinkingMedicine(CancellationToken clt)
    {
        _patient.PlayAnimation(AnimationHash.Sitting_Drinking);
        // Yield lets the animator enter the drinking state before its length is read; this yield
        // takes no token.
        await UniTask.Yield();
        float time = _patient.Animator.GetCurrentAnimatorStateInfo(0).length;
        // The HP change gets the clip length in ms, e.g. a 2.4 s clip gives 2400.
        _patient.ModifyHpWhenInTreatment(FunctionType, (int)(time * 1000));
        await UniTask.Delay((int)(time * 1000), false, PlayerLoopTiming.Update, clt);
    }

    public override float GetTotalTime()
    {
        return _dtInitTime / (1f + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }
    public override int GetTotalMoney()
    {
        float price = 0;
        // Function types other than these two leave price at 0, so the fee is 0.
        if (ZoneFunctionType.Dispensing == FunctionType)
        {
            price = _cabineFacility.GetAttributeByType(AttributeType.MedicationFee);
        }else if (ZoneFunctionType.MixDispense == FunctionType)
        {
            price = _cabineFacility.GetAttributeByType(AttributeType.MixDispenseFee);
        }

        // Price × (1 + nurse table revenue / 10000 + staff marketing / 10000) × multiplier; price
        // 200 with bonuses 1000 and 500 gives 200 × 1.15 = 230.
        return (int)(price * (1f + (_nurseTableFacility.GetAttributeByType(AttributeType.RevenueIncrease))/10000f  + _staff.GetAttributeByType(AttributeType.MarketingExpert)/10000f) * GameSystemUtils.CurrencyMultiplier);
    }
}
