/*
 * Runs one blood-test service for a patient. The staff member draws blood at a stool, walks to a
 * waiting point, takes an analyzer from a queue shared across the zone, runs the analysis,
 * releases the analyzer and walks back to their spawn position. Payment and the next call come
 * only after that walk. Organize must run before Execute, because it fills the staff, the stool
 * and waiting positions, the exam window and the shared queue that Execute and GetTotalMoney read.
 * Both timed steps divide a configured base time by one plus the staff efficiency in
 * ten-thousandths.
 */
using System.Threading;
using AlkaidEngine;
using GameBase;
using GameConfig;
using GameProto;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class FBCNode : DTNode
{
    /// <summary>
    /// Analyzer used for pricing. Organize seeds it from the first shared facility, and each
    /// Execute replaces it with the one the shared queue hands out.
    /// </summary>
    private Facility _bloodAnalyzer;
    private Facility _examWindow;
    private GameObject _patientChairGo;
    private GameObject _staffWaitingPosGo;
    private SharedFacilityQueue _sharedFacilityQueue;
    /// <summary>
    /// Base blood-draw duration from the misc table, stored unscaled, unlike _dtInitTime which is
    /// multiplied by 1000.
    /// </summary>
    private float _bloodSampleTime;

    public FBCNode(DTNodeMeta meta)
    {
        FunctionType = meta.FunctionType;
        DTMetaNode = meta;
        // The table's DtTime is multiplied by 1000 and becomes the base time of the analysis step,
        // not of the blood draw.
        _dtInitTime = Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType).DtTime * 1000f;
        _bloodSampleTime = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.BloodSampleTime;
    }
    
    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        _staff.AIType = ActorAIType.Working;
        patient.AIType = ActorAIType.DTPerforming;
        _patient = patient;
        await patient.MoveToDestination(_patientChairGo.transform.position, clt);
        patient.RootTransform.rotation = _patientChairGo.transform.rotation;
        _patient.PlayAnimation(AnimationHash.Sitting);
        _staff.PlayAnimation(AnimationHash.AS_BloodCollection);
        var progressCircle = GetAProgressCircle();
        progressCircle.transform.position = _staff.InteractCircleSocket.transform.position;
        // Blood-draw step; its length comes from GetPhlebotomyTime and the staff's efficiency for
        // this patient's illness.
        await progressCircle.Wait(GetPhlebotomyTime(), this, clt);
        await _staff.MoveToDestination(_staffWaitingPosGo.transform.position, clt);
        _staff.RootTransform.rotation = _staffWaitingPosGo.transform.rotation;
        // Awaits an analyzer from the queue keyed by zone Id and FacilityType.BloodAnalysis, so
        // the machine can differ from run to run.
        var facility = await _sharedFacilityQueue.GetFacilityForStaff(_staff, clt);
        _bloodAnalyzer = facility;
        var analyzerTrans = _bloodAnalyzer.MetaNode.StaffGo.transform;
        await _staff.MoveToDestination(analyzerTrans.position, clt);
        _staff.RootTransform.rotation = analyzerTrans.rotation;
        _staff.PlayAnimation(AnimationHash.AS_SetupMachine);
        progressCircle = GetAProgressCircle();
        progressCircle.transform.position = _staff.InteractCircleSocket.transform.position;
        await progressCircle.Wait(GetBloodAnalysisTime(), this, clt);
        // Released right after the analysis wait and before the walk back, so the machine is free
        // again while this staff member is still walking.
        _sharedFacilityQueue.ReleaseFacility(_bloodAnalyzer);
        await _staff.MoveToDestination(_staff.BornTransform.position, clt);
        _staff.RootTransform.rotation = _staff.BornTransform.rotation;
        _staff.PlayAnimation(AnimationHash.Sitting);
        // Stamina, payment, departure, finishing and the next call all wait until the staff is
        // seated again.
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);
        ProcessPatientPayment();
        PatientLeave();
        DTFinished();
        CallPatient();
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
            if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.PatientStool))
            {
                _patientChairGo = desc.PatientPos;
            }
            else if (desc.PosType == DTPosType.StaffInteractStart)
            {
                _staffWaitingPosGo = desc.MiscGo;
            }
        }

        foreach (var meta in DTMetaNode.Facilities)
        {
            var facility = Zone.GetFacilityByID(meta.FacilityInstanceID);
            BindFacility(facility);
        }

        Validate();
        _sharedFacilityQueue =
            GameSystemLocator.SharedFacilitySystem.GetSharedFacilityQueue(
                new(Zone.Id, FacilityType.BloodAnalysis));
        // Gives _bloodAnalyzer a value before any Execute, so GetTotalMoney can already price;
        // this requires at least one entry in SharedFacilities.
        _bloodAnalyzer = Singleton<SimulateDirector>.Instance.GetFacilityById(DTMetaNode.SharedFacilities[0]
            .FacilityInstanceID);
    }

    /// <summary>
    /// Only the exam window is bound from Facilities; the analyzer comes from the shared queue
    /// instead.
    /// </summary>
    protected override void BindFacility(Facility facility)
    {
        if (facility.FacilityType == FacilityType.ExamWindow)
        {
            _examWindow = facility;
        }
    }

    protected override void DTFinished()
    {
        _staff.AIType = ActorAIType.Idle;
        _staff.PostProcessAfterDTFinished();
    }

    protected override void ProcessPatientPayment()
    {
        ProcessPatientPayment(_patient, GetTotalMoney());
    }

    private int GetBloodAnalysisTime()
    {
        // Truncated to int. Example: _dtInitTime 20000 with a total efficiency of 5000 gives 20000
        // / 1.5 = 13333.
        return (int)(_dtInitTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.IllnessType, ProcessType.Examination) / 10000f));
    }

    private int GetPhlebotomyTime()
    {
        return (int)(_bloodSampleTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.IllnessType, ProcessType.Examination) / 10000f));
    }

    public override float GetTotalTime()
    {
        // The estimate uses the plain efficiency attribute, not the illness-specific total, and is
        // not truncated. Example: sample 5000, analysis 20000 and efficiency 2500 give 4000 +
        // 16000 = 20000.
        var phTime = _bloodSampleTime / (1 + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
        var aTime = _dtInitTime / (1 + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
        return phTime + aTime;
    }

    public override int GetTotalMoney()
    {
        // The bonuses are added, not compounded. Price 100 with window 1000 and marketing 500
        // gives 100 × 1.15 = 115, which is then multiplied by the currency multiplier and
        // truncated.
        return (int)(_bloodAnalyzer.GetAttributeByType(AttributeType.CBCPrice) *
                     (1f + _examWindow.GetAttributeByType(AttributeType.RevenueIncrease) /
                         10000f + _staff.GetAttributeByType(AttributeType.MarketingExpert) / 10000f) *
                     GameSystemUtils.CurrencyMultiplier);
    }
}
