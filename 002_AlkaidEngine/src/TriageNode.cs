/*
 * Registers arriving patients at the triage desk. Organize must run first to gather the staff, the
 * standing point from the nurse seat provider, and the triage PC. Execute walks the patient to the
 * desk and waits out a progress circle. It then restores mood from the PC, admits the patient and
 * starts their next procedure. After a short pause it frees the staff, may spawn a new patient and
 * calls the next one. No fee is charged.
 */
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;

/// <summary>
/// 挂号服务（分诊）节点
/// </summary>
public class TriageNode : DTNode
{
    /// <summary>
    /// 患者交互点
    /// </summary>
    private GameObject _patientInteractPoint;
    private Facility _triagePC;

    public TriageNode(DTNodeMeta metaNode)
    {
        this.DTMetaNode = metaNode;
        this.FunctionType = ZoneFunctionType.Triage;

        // The function type is fixed to Triage rather than read from the meta, so the duration
        // comes from the Triage row of the config table.
        _dtInitTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType).DtTime * 1000f;
    }

    public override void Organize()
    {
        foreach (var staffMetaNode in DTMetaNode.Staffs)
        {
            _staff = Zone.GetStaffByIndex(staffMetaNode.Index);
            _staffList.Add(_staff);
        }

        foreach (var deviceProviderDesc in DTMetaNode.DeviceProviders)
        {
            if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.TriageNurseSeat))
            {
                _patientInteractPoint = deviceProviderDesc.PatientPos;
            }
        }

        foreach (var facilityMetaNode in DTMetaNode.Facilities)
        {
            var facility = Zone.GetFacilityByID(facilityMetaNode.FacilityInstanceID);
            BindFacility(facility);
        }

        Validate();
    }

    protected override void BindFacility(Facility facility)
    {
        if (facility.FacilityType == FacilityType.TriagePC)
        {
            _triagePC = facility;
        }
    }

    /// <summary>
    /// Here, leaving means starting the patient's next procedure. _patient is cleared right after,
    /// so nothing later in Execute may read it.
    /// </summary>
    protected override void PatientLeave()
    {
        _patient.ExecuteNextProcedure();
        _patient = null;
    }

    protected override void DTFinished()
    {
        _staff.AIType = ActorAIType.Idle;

        _staff.PostProcessAfterDTFinished();
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        _patient = patient;
        _staff.AIType = ActorAIType.Working;
        _patient.AIType = ActorAIType.DTPerforming;

        await patient.MoveToDestination(_patientInteractPoint.transform.position, clt);
        patient.RootTransform.rotation = _patientInteractPoint.transform.rotation;

        var pc = GetAProgressCircle();
        pc.gameObject.transform.position = _staff.InteractCircleSocket.transform.position;

        // GetDTTime runs while _patient is still set and uses the triage-specific efficiency.
        await pc.Wait(GetDTTime(), this, clt);

        // Mood is raised first and then clamped to 0..MaxMood. For example, mood 90 plus recover
        // 20 with a max of 100 becomes 100.
        patient.Mood += (int)_triagePC.GetAttributeByType(AttributeType.MoodRecover);
        patient.Mood = Mathf.Clamp(patient.Mood, 0, patient.MaxMood);

        patient.EnterHospital();

        PatientLeave();

        // The 500 delay follows delta time on Update and stops early if the token is cancelled.
        await UniTask.Delay(500, DelayType.DeltaTime, PlayerLoopTiming.Update, clt);

        DTFinished();

        // Patients are spawned from this node only after the PharmacyBuilt guide step is
        // completed.
        if (GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.PharmacyBuilt))
        {
            GameSystemLocator.PatientSpawnSystem.SpawnPatient(this);
        }

        CallPatient();
    }

    private float GetDTTime()
    {
        return _dtInitTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.Config.IllnessType, ProcessType.Triage) / 10000f);
    }

    protected override void ProcessPatientPayment()
    {

    }

    public override float GetTotalTime()
    {
        return _dtInitTime / (1 + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }
}
