/*
 * Runs the auscultation step of a patient's visit. Organize resolves the staff, the patient
 * stool's staff point and pivot object, and the equipment locker and doctor chair from the node's
 * meta data, then calls Validate. Execute turns the patient around the pivot toward the doctor
 * while the staff walks over, then waits out a progress circle. It then turns the patient back,
 * returns the staff to its spawn point, charges the patient, awards research points and shows a
 * dialog bubble. Finally it releases the patient and, two seconds later, marks the node finished
 * and calls the next patient. Duration and fee are scaled by staff and facility bonuses divided by
 * 10000, so a bonus of 10000 adds 100%.
 */
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using GameProto;
using UnityEngine;

//听诊节点
public class AusculationNode : DTNode
{
    /// <summary>
    /// Staff-side interaction point of the patient stool; the staff walks here and the doctor-side
    /// direction is measured from it.
    /// </summary>
    private GameObject      _squarestoolInteractPos;
    private Facility        _equipmentLockerFacility; //设备柜
    private Facility        _doctorChairFacility;     //医生椅
    /// <summary>
    /// Pivot the patient circles around; PatientRotation rotates it and keeps the patient on its
    /// forward axis.
    /// </summary>
    private GameObject      _patientBarrycenter;      //质心
    //构造函数
    public AusculationNode(DTNodeMeta dtMetaNode)
    {
        FunctionType = ZoneFunctionType.Ausculation;

        DTMetaNode = dtMetaNode;

        // The configured DtTime is multiplied by 1000 here, and GetDTTime and GetTotalTime divide
        // this value by the staff's speed bonus.
        _dtInitTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType).DtTime * 1000f;
    }

    public override void Organize()
    {
        // Each staff entry overwrites _staff, so Execute works with the last listed staff while
        // _staffList keeps them all.
        foreach (var staffNode in DTMetaNode.Staffs)
        {
            _staff = Zone.GetStaffByIndex(staffNode.Index);
            _staffList.Add(_staff);
        }
        foreach (var devicePo in DTMetaNode.DeviceProviders)
        {
            // Only the patient stool provider is used, and a later match replaces an earlier one;
            // Execute needs both fields set.
            if (devicePo.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.GPCPatientStool))
            {
                _squarestoolInteractPos = devicePo.StaffPos;
                _patientBarrycenter = devicePo.MiscGo;
            }
        }

        foreach (var faciNode in DTMetaNode.Facilities)
        {
            var facility = Zone.GetFacilityByID(faciNode.FacilityInstanceID);
            BindFacility(facility);
        }

        Validate();
    }

    protected override void BindFacility(Facility facility)
    {
        // Other facility types are ignored, and a second facility of the same type replaces the
        // first.
        switch (facility.FacilityType)
        {
            case FacilityType.EquipmentLocker:
                _equipmentLockerFacility = facility;
                break;
            case FacilityType.DoctorChair:
                _doctorChairFacility = facility;
                break;
        }
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        _patient = patient;
        var pos = _patientBarrycenter.transform.position;
        var barrycenterToPatient = _patient.RootTransform.position - pos;
        // Both offsets are taken before anything moves, and the return turn reuses them swapped so
        // the patient ends where it started.
        var barrycenterToDoc = _squarestoolInteractPos.transform.position - pos;
        // Not awaited, so the patient turns while the staff walks to the stool.
        PatientRotation(0.5f, barrycenterToPatient, barrycenterToDoc, clt).Forget();
        await _staff.MoveToDestination(_squarestoolInteractPos.transform.position, clt);
        _staff.RootTransform.LookAt(_patientBarrycenter.transform);
        
        await AusculationPerform(clt);
        //还原
        PatientRotation(0.5f, barrycenterToDoc, barrycenterToPatient, clt).Forget();
        await _staff.MoveToDestination(_staff.BornTransform.position, clt);
        _staff.RotationToTarget(_patientBarrycenter.transform, 0.5f, clt).Forget();
        _staff.PlayAnimation(AnimationHash.Sitting);

        ProcessPatientPayment();
        //研究积分
        ProduceResearchPoint(_staff);
        GameSystemLocator.DialogBubbleSystem.ShowDialogBubble(DialogBubbleTriggerType.PhysicalExamComplete, _staff, _patient);

        //患者离开
        PatientLeave();
        // Keeps the node busy for two seconds after the patient leaves; a cancelled token throws
        // here, so DTFinished and CallPatient are skipped.
        await UniTask.Delay(2000, cancellationToken: clt);

        //DT结束 状态控制标识
        DTFinished();

        //呼叫下一个患者
        CallPatient();
    }

    protected override void CallPatient()
    {
        // Always offers the next patient to the zone's first node, not necessarily this one. It
        // does nothing if that node is busy or its queue is empty, and the call runs on the world
        // token rather than clt.
        var dtNode = Zone.DTNodes[0];
        if (dtNode.IsAvailable() == false)
        {
            return;
        }
        var patient = Zone.GetPatientInWaitingQueue(dtNode);
        if (patient == null)
        {
            return;
        }

        dtNode.Execute(patient, GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
    }

    private async UniTask AusculationPerform(CancellationToken clt)
    {
        var circle = GetAProgressCircle();
        circle.transform.position = _staff.InteractCircleSocket.transform.position;

        _staff.PlayAnimation(AnimationHash.AS_Auscultation);

        await circle.Wait(GetDTTime(), this, clt);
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
    float GetDTTime()
    {
        // Uses the bonus specific to the illness and the Diagnostic process; for example 5000 with
        // a bonus of 2500 gives 5000 / 1.25 = 4000.
        return _dtInitTime / (1f + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.Config.IllnessType,
            ProcessType.Diagnostic) / 10000f);
    }

    public override float GetTotalTime()
    {
        return _dtInitTime / (1f + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }

    public override int GetTotalMoney()
    {
        // The locker's fee is scaled by one plus the chair's revenue bonus and the staff's
        // marketing bonus over 10000, then by the currency multiplier, and the cast truncates the
        // result.
        return (int)(_equipmentLockerFacility.GetAttributeByType(AttributeType.AuscultationFee) *
               (1.0f + (_doctorChairFacility.GetAttributeByType(AttributeType.RevenueIncrease) +
                        _staff.GetAttributeByType(AttributeType.MarketingExpert)) / 10000) * GameSystemUtils.CurrencyMultiplier);
    }

    private async UniTask PatientRotation(float duration, Vector3 startDir, Vector3 targetDir, CancellationToken clt)
    {
        // The radius is measured once, so the patient keeps the same distance from the pivot
        // throughout the turn.
        var radius =
            Vector3.Distance(_patient.RootTransform.position, _patientBarrycenter.transform.position);
        var startRotation = Quaternion.LookRotation(startDir);
        var targetRotation = Quaternion.LookRotation(targetDir);
        var startTime = GameTime.Time;
        while (!clt.IsCancellationRequested)
        {
            var timer = GameTime.Time - startTime;
            if (timer > duration)
            {
                break;
            }

            // The rotation follows the fraction of time elapsed, so 0.25 s into a 0.5 s turn lands
            // halfway between the two directions.
            _patientBarrycenter.transform.rotation = Quaternion.Lerp(startRotation, targetRotation, timer / duration);
            _patient.RootTransform.position =
                _patientBarrycenter.transform.position + _patientBarrycenter.transform.forward * radius;
            _patient.RootTransform.rotation = _patientBarrycenter.transform.rotation;
            await UniTask.Yield(clt);
        }
    }
}
