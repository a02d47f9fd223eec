/*
 * Runs an X-ray. The patient stands at the mobile machine's exam spot and the staff moves to the
 * doctor-chair check point. The machine animates and a screen part is shown during the timed scan.
 * The patient then walks to the stool while the staff returns to the chair in parallel, and both
 * play a talking animation before payment. Organize must run first to bind the staff, the
 * positions, the screen part and the two facilities used for pricing.
 */
using System.Threading;
using UnityEngine;
using GameBase;
using GameConfig;
using GameProto;
using Cysharp.Threading.Tasks;

public class NormalXRNode : DTNode
{
    private GameObject _doctorChair;
    private GameObject _patientExamPos;
    private GameObject _doctorCheckPos;
    private GameObject _squaresTool;
    private GameObject _xRayScreenLeg;
    private Facility _mobileXRay;
    private Facility _doctorDesk;

    public NormalXRNode(DTNodeMeta dtNodeMeta)
    {
        // The function type comes from the meta, so one class can serve any function type whose
        // table entry supplies DtTime.
        FunctionType = dtNodeMeta.FunctionType;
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
            if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.MobileXRayMachine))
            {
                _patientExamPos = desc.PatientPos;
            }
            else if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.PatientStool))
            {
                _squaresTool = desc.PatientPos;
            }
            else if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.DoctorChair))
            {
                // The check position is the doctor-chair device's StaffPos, not the staff's spawn
                // point.
                _doctorCheckPos = desc.StaffPos;
            }
            else if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.Screen))
            {
                // Looks up a child by a fixed hierarchy path under the screen device.
                // Transform.Find returns null when that path is absent, and reading .gameObject on
                // null throws. The part is hidden at setup.
                _xRayScreenLeg = desc.MiscGo.transform.Find("S_PR_TV_01/S_PR_TV_Leg_02_Red").gameObject;
                _xRayScreenLeg.SetActive(false);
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
            case FacilityType.MobileXRay:
                _mobileXRay = facility;
                break;
            case FacilityType.DocDesk:
                _doctorDesk = facility;
                break;
        }
    }

    public override async UniTask Execute(Patient patient, CancellationToken clt)
    {
        _patient = patient;
        _staff.AIType = ActorAIType.Working;
        patient.AIType = ActorAIType.DTPerforming;
        await patient.MoveToDestination(_patientExamPos.transform.position, clt);
        patient.RootTransform.rotation = _patientExamPos.transform.rotation;
        await _staff.MoveToDestination(_doctorCheckPos.transform.position, clt);
        await _staff.MoveToDestination(_doctorCheckPos.transform.position, clt);
        _staff.RootTransform.rotation = _doctorCheckPos.transform.rotation;
        // The machine animation and the screen part are switched on only for the scan. Both are
        // reset as soon as the wait ends.
        _mobileXRay.PlayAnimation(AnimationHash.AS_Xray_Working);
        _xRayScreenLeg.SetActive(true);
        var progressCircle = GetAProgressCircle();
        progressCircle.transform.position = _staff.InteractCircleSocket.transform.position;
        await progressCircle.Wait(GetDTTime(), this, clt);
        _mobileXRay.PlayAnimation(AnimationHash.AS_Facility_Idle);
        _xRayScreenLeg.SetActive(false);
        // The patient's walk to the stool and the staff's return run together; the next step waits
        // for both.
        await UniTask.WhenAll(PatientGoToSquareToolAndSitDown(clt), StaffReturnToChair(clt));
        // The talking animations follow one after the other, staff first and then patient.
        await DTUitl.WaitForAnimationFinish(_staff, AnimationHash.SittingTalking, clt);
        await DTUitl.WaitForAnimationFinish(_patient, AnimationHash.SittingTalking, clt);
        _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);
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

    private float GetDTTime()
    {
        // Uses the Treatment process type and the illness type from the illness config. Example:
        // 9000 with efficiency 8000 gives 5000.
        return _dtInitTime / (1 + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.Config.IllnessType, ProcessType.Treatment) / 10000f);
    }

    public override float GetTotalTime()
    {
        // Estimate from the plain efficiency attribute, without the illness-specific adjustment
        // used in Execute.
        return _dtInitTime / (1 + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }

    protected override void ProcessPatientPayment()
    {
        ProcessPatientPayment(_patient, GetTotalMoney());
    }

    public override int GetTotalMoney()
    {
        // The desk bonus and marketing are summed before dividing. Fee 150 with revenue 1000 and
        // marketing 1000 gives 180 before the currency multiplier, truncated to int.
        return (int)(_mobileXRay.GetAttributeByType(AttributeType.NormalXRayFee) *
                     (1f + (_doctorDesk.GetAttributeByType(AttributeType.RevenueIncrease) +
                            _staff.GetAttributeByType(AttributeType.MarketingExpert)) / 10000f) *
                     GameSystemUtils.CurrencyMultiplier);
    }

    /// <summary>
    /// Returns the staff to idle and runs its post-service handling. CallPatient follows in
    /// Execute.
    /// </summary>
    protected override void DTFinished()
    {
        _staff.AIType = ActorAIType.Idle;
        _staff.PostProcessAfterDTFinished();
    }
}
