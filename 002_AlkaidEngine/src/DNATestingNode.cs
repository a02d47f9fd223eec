/*
 * Runs a two-stage test for one patient. The patient sits on a stool and the staff plays a
 * blood-collection clip behind a progress circle. The staff then walks to a waiting point, takes
 * an analyzer from a queue shared across the zone, runs it behind a second progress circle and
 * releases it. Afterwards the staff returns to its spawn point, the fee is paid and the patient
 * leaves before the next patient is called. Organize sets up the staff, positions, exam window and
 * shared queue, so it must run before Execute; it also seeds _dnaAnalyzer, which Execute replaces
 * with the analyzer the queue hands out.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;
using System.Threading;
using DG.Tweening;

/// <summary>
/// 对应DTID=5(接口化验)
/// </summary>
public class DNATestingNode : DTNode
{
    /// <summary>
    /// The analyzer GetTotalMoney prices: first the meta's first shared facility, then whichever
    /// analyzer the queue gave to the latest run.
    /// </summary>
    Facility _dnaAnalyzer;//DNA分析仪设施
    Facility _examWindow;
    GameObject _patientChairGo;
    GameObject _staffWaitingPosGo;
    
    /// <summary>
    /// 抽血时间 单位毫秒
    /// </summary>
    float _bloodSampleTime;
    /// <summary>
    /// Keyed by zone id and DNAAnalysis, so nodes in the same zone compete for the same analyzers.
    /// </summary>
    SharedFacilityQueue _sharedFacilityQueue;

    public DNATestingNode(DTNodeMeta meta)
    {
        FunctionType = meta.FunctionType;
        DTMetaNode = meta;
        _dtInitTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType).DtTime * 1000f;
        // Blood-sample time comes from config in ms, as in FBCNode and BloodBiochemistryNode, so
        // unlike _dtInitTime it is not multiplied by 1000.
        _bloodSampleTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.BloodSampleTime;
    }

    public async override UniTask Execute(Patient patient, CancellationToken clt)
    {
        _staff.AIType = ActorAIType.Working;
        patient.AIType = ActorAIType.DTPerforming;
        // Set before the first await because GetPhlebotomyTime reads the patient's illness.
        _patient = patient;
        //患者就位
        await patient.MoveToDestination(_patientChairGo.transform.position, clt);
        patient.RootTransform.rotation = _patientChairGo.transform.rotation;
        _patient.PlayAnimation(AnimationHash.Sitting);

        //验血医生播放验血动画消耗时间
        _staff.PlayAnimation(AnimationHash.AS_BloodCollection);
        var progress = GetAProgressCircle();
        progress.gameObject.transform.position = _staff.InteractCircleSocket.transform.position;
        // The blood-collection stage is timed from _bloodSampleTime, not _dtInitTime.
        await progress.Wait(GetPhlebotomyTime(), this, clt);

        //先走到医生的等待点
        await _staff.MoveToDestination(_staffWaitingPosGo.transform.position, clt);
        _staff.RootTransform.rotation = _staffWaitingPosGo.transform.rotation;


        // May wait until another staff releases an analyzer; clt cancels the wait.
        var facility = await _sharedFacilityQueue.GetFacilityForStaff(_staff, clt);
        _dnaAnalyzer = facility;
        var analyzerTrans = _dnaAnalyzer.MetaNode.StaffGo.transform;
        
        await _staff.MoveToDestination(analyzerTrans.position, clt);
                    
        _staff.RootTransform.rotation = analyzerTrans.rotation;

        //播放检测动画消耗时间
        _staff.PlayAnimation(AnimationHash.AS_SetupMachine);
        var progress3 = GetAProgressCircle();
        progress3.gameObject.transform.position = _staff.InteractCircleSocket.transform.position;
        await progress3.Wait(GetDNATestingTime(), this, clt);

        // Released before the walk back, so another staff can take the analyzer meanwhile.
        _sharedFacilityQueue.ReleaseFacility(_dnaAnalyzer);
        
        await _staff.MoveToDestination(_staff.BornTransform.position, clt);
        _staff.RootTransform.rotation = _staff.BornTransform.rotation;

        //医生回座椅经过就位
        _staff.PlayAnimation(AnimationHash.Sitting);


        // Called with no duration argument, unlike DispensingNode.
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast, false);

        //DNA检测台加钱
        ProcessPatientPayment();

        // PatientLeave clears _patient, so payment has to come before it.
        PatientLeave();
        DTFinished();
        // The staff is idle again by now, so CallPatient may pick this node.
        CallPatient();
    }

    public override void Organize()
    {
        foreach (var staffNode in DTMetaNode.Staffs)
        {
            _staff = Zone.GetStaffByIndex(staffNode.Index);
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
                // The StaffInteractStart provider supplies the staff's waiting point through its
                // MiscGo rather than PatientPos.
                _staffWaitingPosGo = desc.MiscGo;
            }
        }

        //先绑定设施
        var facilities = DTMetaNode.Facilities;
        foreach (FacilityMetaNode metaNode in facilities)
        {
            var facility = Zone.GetFacilityByID(metaNode.FacilityInstanceID);
            BindFacility(facility);
        }

        Validate();
        
        _sharedFacilityQueue = GameSystemLocator.SharedFacilitySystem.GetSharedFacilityQueue(
            new System.ValueTuple<int, FacilityType>(Zone.Id, FacilityType.DNAAnalysis));
        // Requires at least one shared facility in the meta; index 0 seeds _dnaAnalyzer so
        // GetTotalMoney has a facility before any run.
        _dnaAnalyzer = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(DTMetaNode.SharedFacilities[0].FacilityInstanceID);
    }

    protected override void BindFacility(Facility facility)
    {
        // Only the exam window is bound from the node's own facility list; the analyzer comes
        // through the shared facilities.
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
    
    /// <summary>
    /// 化验DT消耗的时间 单位ms
    /// </summary>
    /// <returns></returns>
    int GetDNATestingTime()
    {
        // Same formula as the phlebotomy time but from _dtInitTime; the int cast truncates, e.g.
        // 3000 / 1.2 = 2500.
        return (int)(_dtInitTime / (1f + _staff.GetTotalTimeAttribute(
            AttributeType.EfficiencyPercentage, _patient.Illness.IllnessType, ProcessType.Examination) / 10000f));
    }

    /// <summary>
    /// 抽血DT消耗的时间 单位ms
    /// </summary>
    /// <returns></returns>
    int GetPhlebotomyTime()
    {
        return (int)(_bloodSampleTime / (1f + _staff.GetTotalTimeAttribute(
            AttributeType.EfficiencyPercentage, _patient.Illness.IllnessType, ProcessType.Examination) / 10000f));
    }

    public override float GetTotalTime()
    {
        // Sum of both stages using plain efficiency: 2000 and 6000 ms with efficiency 2500 give
        // 1600 + 4800 = 6400 ms.
        float dt1 = _bloodSampleTime / (1f + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
        float dt2 = _dtInitTime / (1f + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
        return dt1 + dt2;
    }

    public override int GetTotalMoney()
    {
        // DNA price × (1 + (exam window revenue bonus + staff marketing) / 10000) × currency
        // multiplier, truncated to int.
        return (int)((_dnaAnalyzer.GetAttributeByType(AttributeType.DNAPrice) 
                     * (1f + (_examWindow.GetAttributeByType(AttributeType.RevenueIncrease)  
                                     +_staff.GetAttributeByType(AttributeType.MarketingExpert))/10000f)) 
                     * GameSystemUtils.CurrencyMultiplier);
    }
}
