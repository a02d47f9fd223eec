/*
 * Runs an injection at a treatment chair. An idle staff member is picked each run and seats the
 * patient. The injection is performed with a pooled injector prop in hand while a progress circle
 * counts down. The node is then freed and the staff goes off to check for the next job. Organize
 * only fills the staff list: _staff is set at the start of each Execute, while the time estimate
 * and the fee read the first listed staff member.
 */
using System.Threading;
using GameBase;
using GameConfig;
using GameProto;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class InjectionNode : DTNode
{
    private GameObject _patientChair;
    private GameObject _patientChairInteractPos;
    private Facility _treatmentChair;
    private Facility _nurseStation;

    public InjectionNode(DTNodeMeta dtNodeMeta)
    {
        // The function type is fixed here rather than read from the meta.
        FunctionType = ZoneFunctionType.Injection;
        DTMetaNode = dtNodeMeta;
        _dtInitTime = Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType).DtTime *
                      1000f;
    }

    public override void Organize()
    {
        foreach (var meta in DTMetaNode.Staffs)
        {
            // _staff is not assigned here; Execute picks it.
            _staffList.Add(Zone.GetStaffByIndex(meta.Index));
        }

        foreach (var desc in DTMetaNode.DeviceProviders)
        {
            if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.InjectionChair))
            {
                _patientChair = desc.PatientPos;
                // StaffPos of the chair device, meaning the spot where the staff stands next to
                // the seated patient.
                _patientChairInteractPos = desc.StaffPos;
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
            case FacilityType.TreatmentChair:
                _treatmentChair = facility;
                break;
            case FacilityType.NurseStation:
                _nurseStation = facility;
                break;
        }
    }

    protected override void DTFinished()
    {
        Busy = false;
    }

    protected override void ProcessPatientPayment()
    {
        ProcessPatientPayment(_patient, GetTotalMoney());
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        DTStart();
        _staff = GetIdleStaff();
        // When no staff member is idle, the method logs and returns before touching the patient.
        if (_staff == null)
        {
            Log.Fatal("No idle staff to execute injection node");
            return;
        }

        _staff.AIType = ActorAIType.Working;
        patient.AIType = ActorAIType.DTPerforming;
        _patient = patient;
        await _patient.MoveToDestination(_patientChair.transform.position, clt);
        _patient.RootTransform.rotation = _patientChair.transform.rotation;
        _patient.PlayAnimation(AnimationHash.Sitting);
        await _staff.MoveToDestination(_patientChairInteractPos.transform.position, clt);
        // Turns the staff toward the patient's root transform, using 0.1 as the rotation
        // parameter.
        await _staff.RotationToTarget(_patient.RootTransform, 0.1f, clt);
        await InjectionPerform(clt);
        ProcessPatientPayment();
        ProduceResearchPoint(_staff);
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);
        PatientLeave();
        DTFinished();
        // The node is freed before the staff sets off, and the staff's check runs without being
        // awaited.
        StaffGotoCheckNextDT(_staff, clt).Forget();
    }

    private async UniTask InjectionPerform(CancellationToken clt)
    {
        var progressCircle = GetAProgressCircle();
        progressCircle.transform.position = _staff.InteractCircleSocket.transform.position;
        _staff.PlayAnimation(AnimationHash.AS_Injection);
        // The prop is fetched from the pool by name and parented to the left-hand socket without
        // keeping its world position. It then gets a fixed local pose and is restored to the pool
        // after the wait.
        var injector = ModuleLocator.GameObjectPool.SpawnGameObjectSync("P_Injector");
        injector.transform.SetParent(_staff.GetSocketObject(EffectSocketType.LeftHand).transform, false);
        injector.transform.localPosition = new Vector3(-0.09200004f, 0.08300005f, 0.008000009f);
        injector.transform.localEulerAngles = new Vector3(345.24127f, 36.494556f, 348.65073f);
        var dtTime = GetDTTime();
        // The HP change gets the duration truncated to int, while the wait receives the full
        // float.
        _patient.ModifyHpWhenInTreatment(FunctionType, (int)dtTime);
        await progressCircle.Wait(dtTime, this, clt);
        ModuleLocator.GameObjectPool.Restore(injector);
        // The circle is hidden explicitly once the wait has finished.
        progressCircle.gameObject.SetActive(false);
    }

    private float GetDTTime()
    {
        return _dtInitTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.IllnessType, ProcessType.Treatment) / 10000f);
    }

    public override float GetTotalTime()
    {
        return _dtInitTime / (1 + _staffList[0].GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }

    public override int GetTotalMoney()
    {
        // Example: chair fee 80 with nurse station 1000 and marketing 1500 gives 80 × 1.25 = 100
        // before the currency multiplier.
        return (int)(_treatmentChair.GetAttributeByType(AttributeType.InjectFee) *
                     (1f + _nurseStation.GetAttributeByType(AttributeType.RevenueIncrease) / 10000f +
                         _staffList[0].GetAttributeByType(AttributeType.MarketingExpert) / 10000f) *
                     GameSystemUtils.CurrencyMultiplier);
    }
}
