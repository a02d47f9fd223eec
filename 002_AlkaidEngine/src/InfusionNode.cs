/*
 * Runs an infusion. An idle staff member is picked, lays the patient on the infusion bed and
 * prepares the drip. The staff then leaves to check the next job while the patient waits out the
 * infusion timer alone. Because the staff walks off mid-service, finishing only clears Busy and
 * does not idle anyone. The fee, research points and duration still use the staff picked at the
 * start. Organize must run first to bind the staff, the bed positions, the bed and the nurse
 * station.
 */
using System.Threading;
using GameBase;
using GameConfig;
using GameProto;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class InfusionNode : DTNode
{
    private GameObject _bedGo;
    private GameObject _bedStaffInteractPos;
    private GameObject _bedPatientInteractPos;
    private GameObject _checkPositionGo;
    private Facility _infusionBed;
    private Facility _nurseStation;

    public InfusionNode(DTNodeMeta dtNodeMeta)
    {
        // The function type is fixed here rather than read from the meta.
        FunctionType = ZoneFunctionType.Infusion;
        DTMetaNode = dtNodeMeta;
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
            if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.InfusionBed))
            {
                _bedGo = desc.PatientPos;
                _bedPatientInteractPos = desc.PatientInteractPos;
                _bedStaffInteractPos = desc.StaffPos;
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
            case FacilityType.InfusionBed:
                _infusionBed = facility;
                break;
            case FacilityType.NurseStation:
                _nurseStation = facility;
                break;
        }
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        DTStart();
        // _staff is chosen on each run by GetIdleStaff instead of being fixed during Organize.
        _staff = GetIdleStaff();
        _patient = patient;
        _staff.AIType = ActorAIType.Working;
        _patient.AIType = ActorAIType.DTPerforming;
        await patient.MoveToDestination(_bedPatientInteractPos.transform.position, clt);
        _patient.PlayAnimation(AnimationHash.Sleeping);
        // The agent is disabled before the transform is snapped onto the bed. It is re-enabled
        // only after the patient is moved back to the interact point.
        _patient.NavMeshAgent.enabled = false;
        _patient.RootTransform.position = _bedGo.transform.position;
        _patient.RootTransform.rotation = _bedGo.transform.rotation;
        await _staff.MoveToDestination(_bedStaffInteractPos.transform.position, clt);
        _staff.RootTransform.rotation = _bedStaffInteractPos.transform.rotation;
        await DTUitl.WaitForAnimationFinish(_staff, AnimationHash.AS_PreparationInfusion, clt);
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);
        // Not awaited. The staff heads off right after the preparation animation while this method
        // keeps waiting on the infusion timer.
        StaffGotoCheckNextDT(_staff, clt).Forget();
        var progressCircle = GetAProgressCircle();
        // The circle is placed over the patient, because the staff is no longer present.
        progressCircle.transform.position = _patient.InteractCircleSocket.transform.position;
        // Truncated once and shared by the HP change and the wait, so both cover the same
        // duration.
        var dtTime = (int)GetDTTime();
        _patient.ModifyHpWhenInTreatment(FunctionType, dtTime);
        await progressCircle.Wait(dtTime, this, clt);
        _patient.RootTransform.position = _bedPatientInteractPos.transform.position;
        _patient.NavMeshAgent.enabled = true;
        ProcessPatientPayment();
        ProduceResearchPoint(_staff);
        DTFinished();
        PatientLeave();
    }

    protected override void DTFinished()
    {
        // Only Busy is cleared; the staff already left at the fire-and-forget call.
        Busy = false;
    }

    protected override void ProcessPatientPayment()
    {
        ProcessPatientPayment(_patient, GetTotalMoney());
    }

    private float GetDTTime()
    {
        return _dtInitTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.IllnessType, ProcessType.Treatment) / 10000f);
    }

    public override float GetTotalTime()
    {
        // The estimate reads the first listed staff member, who may not be the one GetIdleStaff
        // picks.
        return _dtInitTime / (1 + _staffList[0].GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }

    public override int GetTotalMoney()
    {
        // Example: bed fee 100, nurse station 2000 and marketing 500 give 100 × 1.25 = 125 before
        // the currency multiplier.
        return (int)(_infusionBed.GetAttributeByType(AttributeType.InfusionFee) *
                     (1f + _nurseStation.GetAttributeByType(AttributeType.RevenueIncrease) / 10000f +
                         _staff.GetAttributeByType(AttributeType.MarketingExpert) / 10000f) *
                     GameSystemUtils.CurrencyMultiplier);
    }
}
