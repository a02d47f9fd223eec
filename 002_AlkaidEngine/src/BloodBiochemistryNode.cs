/*
 * Runs a blood chemistry exam in two timed phases. First the patient sits at the stool and the
 * staff draws blood for BloodSampleTime. Then the staff waits at its start spot for an analyzer
 * from the zone's shared BloodChemistry queue and runs it for the node's DtTime. It releases the
 * analyzer, returns to its spawn point and spends stamina, after which the patient pays and
 * leaves. Organize prebinds the first shared facility so pricing has an analyzer before any run;
 * each run replaces it with the analyzer the queue hands out.
 */
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using GameProto;
using UnityEngine;

public class BloodBiochemistryNode : DTNode
{
    private Facility           _bloodBiochemistryAnalyzer;
    private Facility           _examWindow;
    private GameObject         _patientChairGo;
    private GameObject         _staffWaitingPosGo;
    private SharedFacilityQueue _sharedFacilityQueue;
    private float              _bloodSampleTime;

    public BloodBiochemistryNode(DTNodeMeta meta)
    {
        FunctionType = meta.FunctionType;
        DTMetaNode = meta;
        _dtInitTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType).DtTime * 1000f;
        // Read as configured, without the ×1000 applied to _dtInitTime; the blood draw and
        // GetTotalTime use it.
        _bloodSampleTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.BloodSampleTime;
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        //生化流程
        _staff.AIType = ActorAIType.Working;
        patient.AIType = ActorAIType.DTPerforming;
        //先采血
        _patient = patient;
        await patient.MoveToDestination(_patientChairGo.transform.position, clt);
        patient.RootTransform.rotation = _patientChairGo.transform.rotation;
        _patient.PlayAnimation(AnimationHash.Sitting);
        //医护动作
        _staff.PlayAnimation(AnimationHash.AS_BloodCollection);
        var circle = GetAProgressCircle();
        circle.gameObject.transform.position = _staff.InteractCircleSocket.transform.position;
        await circle.Wait(GetPhlebotomyTime(), this, clt);
        //检验
        await _staff.MoveToDestination(_staffWaitingPosGo.transform.position, clt);
        _staff.RootTransform.rotation = _staffWaitingPosGo.transform.rotation;
        // The staff may stand at its waiting spot here until the queue hands out an analyzer.
        var targetFacility = await _sharedFacilityQueue.GetFacilityForStaff(_staff, clt);
        // Replacing the field makes GetTotalMoney price with the analyzer actually used.
        _bloodBiochemistryAnalyzer = targetFacility;

        var analyzerTrans = _bloodBiochemistryAnalyzer.MetaNode.StaffGo.transform;
        await _staff.MoveToDestination(analyzerTrans.position, clt);
        _staff.RootTransform.rotation = analyzerTrans.rotation;
        _staff.PlayAnimation(AnimationHash.AS_SetupMachine);
        var circle1 = GetAProgressCircle();
        circle1.gameObject.transform.position = _staff.InteractCircleSocket.transform.position;

        await circle1.Wait(GetBloodAnalysisTime(), this, clt);

        // Released only after the analysis wait, so no other staff can take this analyzer during
        // it.
        _sharedFacilityQueue.ReleaseFacility(_bloodBiochemistryAnalyzer);

        //返回
        await _staff.MoveToDestination(_staff.BornTransform.position, clt);
        _staff.RootTransform.rotation = _staff.BornTransform.transform.rotation;
        _staff.PlayAnimation(AnimationHash.Sitting);

        //耐力消耗
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);

        //金币处理
        ProcessPatientPayment();
        //患者离开
        PatientLeave();

        //DT结束 状态控制标识
        DTFinished();

        //呼叫下一个患者
        CallPatient();
    }

    public override void Organize()
    {
        foreach (var staffNode in DTMetaNode.Staffs)
        {
            _staff = Zone.GetStaffByIndex(staffNode.Index);
            _staffList.Add(_staff);
        }

        foreach (var devicePo in DTMetaNode.DeviceProviders)
        {
            if (devicePo.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.PatientStool))
            {
                _patientChairGo = devicePo.PatientPos;
            }
            else if (devicePo.PosType == DTPosType.StaffInteractStart)
            {
                // The StaffInteractStart provider supplies the spot where the staff waits for an
                // analyzer.
                _staffWaitingPosGo = devicePo.MiscGo;
            }
        }

        foreach (var faciNode in DTMetaNode.Facilities)
        {
            var facility = Zone.GetFacilityByID(faciNode.FacilityInstanceID);
            BindFacility(facility);
        }

        Validate();

        // The queue key pairs this zone's id with the BloodChemistry type.
        _sharedFacilityQueue = GameSystemLocator.SharedFacilitySystem.GetSharedFacilityQueue(new(Zone.Id, FacilityType.BloodChemistry));
        // Requires at least one shared facility in the meta data.
        _bloodBiochemistryAnalyzer = GameBase.Singleton<SimulateDirector>.Instance.GetFacilityById(DTMetaNode.SharedFacilities[0].FacilityInstanceID);
    }

    protected override void BindFacility(Facility facility)
    {
        // Only the exam window is kept, for its revenue bonus.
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
    
    private float GetBloodAnalysisTime()
    {
      // Both phases divide by the same Examination bonus; for example 3000 with a bonus of 5000
      // gives 3000 / 1.5 = 2000.
      return _dtInitTime / (1f + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.IllnessType, ProcessType.Examination)/10000f);
    }

    private float GetPhlebotomyTime()
    {
        return _bloodSampleTime / (1f + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.IllnessType, ProcessType.Examination)/10000f); 
    }

    public override float GetTotalTime()
    {
        // The estimate is the sum of both phases with only the general EfficiencyPercentage bonus. For
        // example, 1000 + 3000 with a bonus of 10000 gives 500 + 1500 = 2000.
        var bloodSampleTime = _bloodSampleTime / (1f + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
        var dtTime = _dtInitTime / (1f + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);

        return bloodSampleTime + dtTime;
    }

    public override int GetTotalMoney()
    {
        // Each bonus is divided by 10000f separately; for example price 100, revenue 2000 and
        // marketing 3000 give 100 × 1.5 × CurrencyMultiplier, truncated.
        return (int)(_bloodBiochemistryAnalyzer.GetAttributeByType(AttributeType.ChemistryPrice) *
               (1.0f + _examWindow.GetAttributeByType(AttributeType.RevenueIncrease) / 10000f + _staff.GetAttributeByType(AttributeType.MarketingExpert) / 10000f)* GameSystemUtils.CurrencyMultiplier);
    }
}
