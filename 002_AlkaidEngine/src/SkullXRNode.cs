/*
 * Runs a skull X-ray: the patient is placed at the skull machine while the staff watches from the
 * screen, and afterwards both go to the stool and the chair. Organize must run first. It picks
 * positions from the device providers, hides the head image on the screen, and binds the skull
 * X-ray and desk facilities. Execute runs the scan behind a progress circle with the machine
 * animation and screen image on. It then charges the skull X-ray fee, sends the patient on and
 * calls the next one. The patient's nav agent stays enabled throughout.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;

public class SkullXRNode : DTNode
{
    private GameObject _patientExamPos;
    private GameObject _doctorViewPos;
    private GameObject _squaresTool;
    private GameObject _xRayScreenHead;

    private Facility _skullXRay;
    private Facility _doctorDesk;

    /// <summary>
    /// The base duration is DtTime × 1000, before efficiency bonuses.
    /// </summary>
    public SkullXRNode(DTNodeMeta dtNodeMeta)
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
            if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.SkullXRayMachine))
            {
                _patientExamPos = deviceProviderDesc.PatientPos;
            }
            else if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.Screen))
            {
                // The screen provider supplies two things: the head image, found by a fixed child
                // path and hidden until a scan, and the staff's viewing position.
                _xRayScreenHead = deviceProviderDesc.MiscGo.transform.Find("S_PR_TV_01/S_PR_TV_Hrad_01_Red").gameObject;
                _xRayScreenHead.SetActive(false);
                _doctorViewPos = deviceProviderDesc.StaffPos;
            }
            else if (deviceProviderDesc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.PatientStool))
            {
                _squaresTool = deviceProviderDesc.PatientPos;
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
            case FacilityType.SkullXRay:
                _skullXRay = facility;
                break;
        }
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        _patient = patient;

        _staff.AIType = ActorAIType.Working;
        patient.AIType = ActorAIType.DTPerforming;

        // The patient walks to the exam position and is only turned to face its rotation. There is
        // no table pose here.
        await patient.MoveToDestination(_patientExamPos.transform.position, clt);
        patient.RootTransform.rotation = _patientExamPos.transform.rotation;

        await _staff.MoveToDestination(_doctorViewPos.transform.position, clt);
        _staff.RootTransform.rotation = _doctorViewPos.transform.rotation;

        // The machine animation and the screen image come on for the progress wait.
        _skullXRay.PlayAnimation(AnimationHash.AS_Xray_Working);
        _xRayScreenHead.SetActive(true);

        var pc = GetAProgressCircle();
        pc.transform.position = _staff.InteractCircleSocket.transform.position;
        await pc.Wait(GetDTTime(), this, clt);
        
        _xRayScreenHead.SetActive(false);

        // The patient's walk to the stool and the staff's return to the chair run at the same
        // time, and both must finish before the talking animations are awaited.
        await UniTask.WhenAll(PatientGoToSquareToolAndSitDown(clt), StaffReturnToChair(clt));
        await DTUitl.WaitForAnimationFinish(_staff, AnimationHash.SittingTalking, clt);
        await DTUitl.WaitForAnimationFinish(_patient, AnimationHash.SittingTalking, clt);
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);

        // Payment is taken before PatientLeave, while _patient is still this patient.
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
        // Reads the patient's illness for the diagnostic efficiency, so it only works after
        // Execute has set _patient.
        return _dtInitTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.Config.IllnessType, ProcessType.Diagnostic) / 10000f);
    }

    public override float GetTotalTime()
    {
        // Uses only the staff's general efficiency, so it can be called without a patient. With
        // efficiency 5000, a base of 6000 becomes 6000 / 1.5 = 4000.
        return _dtInitTime / (1f + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }

    /// <summary>
    /// For example, a fee of 100 with desk 2000 and staff 0 gives 100 × 1.2 = 120, times the
    /// currency multiplier, with the fraction dropped.
    /// </summary>
    public override int GetTotalMoney()
    {
        // Base price is the machine's SkullXRayFee, scaled by desk and staff bonuses in
        // ten-thousandths.
        return (int)(_skullXRay.GetAttributeByType(AttributeType.SkullXRayFee) * (1 +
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
