/*
 * Runs a skeletal X-ray: the patient lies under a fixed X-ray machine while the staff sits at a
 * check position, and afterwards both go to the stool and the chair. Organize must run first. It
 * picks positions from the device providers by type, finds and hides the screen arm, and binds the
 * X-ray and desk facilities. Execute runs the scan behind a progress circle while switching the
 * machine animation and screen arm on and off. It then charges the bone X-ray fee, hands the
 * patient on and calls the next one.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;

public class SkeletalXRNode : DTNode
{
    private GameObject _patientExamPos;
    private GameObject _patientExamInteractPos;
    private GameObject _doctorCheckPos;
    private GameObject _squaresTool;
    private GameObject _xRayScreenArm;

    private Facility _fixedXRay;
    private Facility _doctorDesk;

    /// <summary>
    /// The base duration is DtTime × 1000, before efficiency bonuses.
    /// </summary>
    public SkeletalXRNode(DTNodeMeta dtNodeMeta)
    {
        FunctionType = dtNodeMeta.FunctionType;
        DTMetaNode = dtNodeMeta;
        _dtInitTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType)
            .DtTime * 1000f;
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
            // Providers are matched by position type, and each of the four device types fills
            // different fields. A provider that matches none of them is skipped.
            if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.FixedXRayMachine))
            {
                _patientExamPos = deviceProviderDesc.PatientPos;
                _patientExamInteractPos = deviceProviderDesc.PatientInteractPos;
            }
            else if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.PatientStool))
            {
                _squaresTool = deviceProviderDesc.PatientPos;
            }
            else if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.DoctorChair))
            {
                _doctorCheckPos = deviceProviderDesc.StaffPos;
            }
            else if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.Screen))
            {
                // The arm is a child found by a fixed path under the screen's misc object. It
                // stays hidden until a scan runs.
                _xRayScreenArm = deviceProviderDesc.MiscGo.transform.Find("S_PR_TV_01/S_PR_TV_Arm_02_Red").gameObject;
                _xRayScreenArm.SetActive(false);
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
        switch (facility.FacilityType)
        {
            case FacilityType.DocDesk:
                _doctorDesk = facility;
                break;
            case FacilityType.FixedXRay:
                _fixedXRay = facility;
                break;
        }
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        _patient = patient;

        _staff.AIType = ActorAIType.Working;
        patient.AIType = ActorAIType.DTPerforming;

        await patient.MoveToDestination(_patientExamInteractPos.transform.position, clt);
        // The agent is switched off so the root can be set straight onto the table pose. The
        // rotation is set before the position.
        patient.NavMeshAgent.enabled = false;

        patient.PlayAnimation(AnimationHash.Sleeping);

        patient.RootTransform.rotation = _patientExamPos.transform.rotation;
        patient.RootTransform.position = _patientExamPos.transform.position;

        await _staff.MoveToDestination(_doctorCheckPos.transform.position, clt);
        _staff.RootTransform.rotation = _doctorCheckPos.transform.rotation;
        _staff.PlayAnimation(AnimationHash.Sitting);

        // The machine animation and the screen arm are on only during the progress wait, and both
        // are reset right after it.
        _fixedXRay.PlayAnimation(AnimationHash.AS_Xray_Working);
        _xRayScreenArm.SetActive(true);

        var pc = GetAProgressCircle();
        pc.transform.position = _staff.InteractCircleSocket.transform.position;
        await pc.Wait(GetDTTime(), this, clt);

        _xRayScreenArm.SetActive(false);
        _fixedXRay.PlayAnimation(AnimationHash.AS_Facility_Idle);

        // Navigation comes back on before the walk to the stool, which starts from the table pose.
        patient.NavMeshAgent.enabled = true;

        // The patient's walk to the stool and the staff's return to the chair run at the same
        // time. Both must finish before the talking animations are awaited.
        await UniTask.WhenAll(PatientGoToSquareToolAndSitDown(clt), StaffReturnToChair(clt));
        // The two talking animations are awaited one after the other, the staff's first.
        await DTUitl.WaitForAnimationFinish(_staff, AnimationHash.SittingTalking, clt);
        await DTUitl.WaitForAnimationFinish(_patient, AnimationHash.SittingTalking, clt);
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);

        // Payment comes before PatientLeave, while _patient still refers to this patient.
        ProcessPatientPayment();
        PatientLeave();

        DTFinished();
        CallPatient();
    }

    private async UniTask PatientGoToSquareToolAndSitDown(CancellationToken clt)
    {
        await _patient.MoveToDestination(_squaresTool.transform.position, clt);
        _patient.RootTransform.rotation = _squaresTool.transform.rotation;
    }

    protected override void ProcessPatientPayment()
    {
        ProcessPatientPayment(_patient, GetTotalMoney());
    }

    private float GetDTTime()
    {
        // Uses the illness-specific diagnostic efficiency in ten-thousandths. It reads _patient,
        // so it only works inside Execute.
        return _dtInitTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage,
            _patient.Illness.Config.IllnessType, ProcessType.Diagnostic) / 10000f);
    }

    public override float GetTotalTime()
    {
        return _dtInitTime / (1f + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }

    public override int GetTotalMoney()
    {
        // Same formula as the other exam nodes, but with BoneXRayFee. For example, a fee of 200
        // with desk and staff bonuses of 500 each gives 200 × 1.1 = 220, times the multiplier,
        // truncated to int.
        return (int)(_fixedXRay.GetAttributeByType(AttributeType.BoneXRayFee) * (1 +
                                                                        (_doctorDesk.GetAttributeByType(AttributeType.RevenueIncrease) +
                                                                         _staff.GetAttributeByType(AttributeType.MarketingExpert)) / 10000f) *
                     GameSystemUtils.CurrencyMultiplier);
    }

    protected override void DTFinished()
    {
        _staff.AIType = ActorAIType.Idle;
        _staff.PostProcessAfterDTFinished();
    }
}
