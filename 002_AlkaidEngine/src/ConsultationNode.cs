/*
 * Runs the consultation step for one patient at a time. Organize finds the node's staff, the
 * patient stool and the desk and doctor-chair facilities from the meta data. Execute then walks
 * the patient to the stool and shows a progress circle while staff and patient take turns playing
 * talking clips, then pays out. After payment the patient goes straight to the node for its next
 * pending function, or, if no such node is valid, warnings are shown and the procedure is
 * restarted; with a short pending list the patient leaves instead. Organize must run before
 * Execute, which reads the staff, stool and both facilities it sets.
 */
using UnityEngine;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using System.Threading;
using DG.Tweening;

/// <summary>
/// DTID=0(问诊)
/// </summary>
public class ConsultationNode : DTNode
{
    /// <summary>
    /// Stool the patient sits on, set in Organize from the provider whose position type maps from
    /// GPCPatientStool; it stays null if none matches.
    /// </summary>
    GameObject _squarestool;

    Facility _deskFacility;//问诊台
    Facility _doctorChairFacility;//医生椅见MetaNode.Facilities.Index=2


    public ConsultationNode(DTNodeMeta dtMetaNode)
    {
        FunctionType = ZoneFunctionType.Consulation;
        DTMetaNode = dtMetaNode;
        // Config DtTime scaled by 1000 gives the base duration in milliseconds, which GetDTTime
        // and GetTotalTime divide down by staff efficiency.
        _dtInitTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(FunctionType).DtTime * 1000f;
    }
    public override void Organize()
    {
        foreach (var staffNode in DTMetaNode.Staffs)
        {
            // _staff ends up as the last listed staff, and Execute works with that one; every
            // staff still goes into _staffList for the availability checks.
            _staff = Zone.GetStaffByIndex(staffNode.Index);
            _staffList.Add(_staff);
        }

        foreach (var desc in DTMetaNode.DeviceProviders)
        {
            // Only the GPCPatientStool position is kept; if several providers match, the last one
            // wins.
            if (desc.PosType == ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.GPCPatientStool))
            {
                _squarestool = desc.PatientPos;
            }
        }

        var facilities = DTMetaNode.Facilities;
        foreach (FacilityMetaNode meta in facilities)
        {
            var facility = Zone.GetFacilityByID(meta.FacilityInstanceID);
            BindFacility(facility);
        }
        // Validate succeeds only once every facility is built, so calling it here lets a zone that
        // is already complete register at once.
        Validate();
    }
    protected override void BindFacility(Facility facility)
    {
        // Facilities of any other type are ignored.
        switch (facility.FacilityType)
        {
            case FacilityType.ConsultationSuit:
                _deskFacility = facility;
                break;
            case FacilityType.DoctorChair:
                _doctorChairFacility = facility;
                break;
        }
    }
    public async override UniTask Execute(Patient patient, CancellationToken clt = default)
    {
        _patient = patient;
        _staff.AIType = ActorAIType.Working;
        _patient.AIType = ActorAIType.DTPerforming;

        //病人自动走到试管椅子并坐下
        patient.PlayAnimation(AnimationHash.Walking);
        await patient.MoveToDestination(_squarestool.transform.position, clt);
        // A 100 ms pause after arriving, before the rotation snaps to the stool's and the sitting
        // clip starts.
        await UniTask.Delay(100, false, PlayerLoopTiming.Update, clt);
        patient.RootTransform.rotation = _squarestool.transform.rotation;
        patient.PlayAnimation(AnimationHash.Sitting);

        await ConsulationTask(clt);

        //问诊台加钱
        ProcessPatientPayment();

        // With more than one pending exam the patient moves on to another function; otherwise the
        // else branch ends the visit here.
        if (_patient.PendingPhysicalExamList.Count > 1)
        {
            //问诊行为结束
            _patient.DTActionFinish(FunctionType);

            ZoneFunctionType next = _patient.GetNextPendingMedicalActionFunctionType();

            // Null when the zone has no validated node for the next function.
            var dtEquipedDeskChairNode = Zone.GetValidateDTNodeByType(next);
            if (dtEquipedDeskChairNode == null)
            {
                var functionConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(next);
                GameSystemLocator.DialogBubbleSystem.ShowDialogBubble(DialogBubbleTriggerType.FunctionMissing, _staff, functionConfig);
                // One second passes between the staff's bubble and the patient's bubble.
                await UniTask.Delay(1000,  false, PlayerLoopTiming.Update, clt);

                GameSystemLocator.DialogBubbleSystem.ShowDialogBubble(DialogBubbleTriggerType.FunctionMissing, _patient, functionConfig);
                GameSystemLocator.WarningMsgSystem.RemoveMsg(WarningType.LackFunction, _patient, functionConfig);

                // The procedure restarts and its next step runs before the staff is freed and a
                // new patient is called.
                _patient.ResetProcedure();   
                _patient.ExecuteNextProcedure();

                DTFinished();
                Log.Info($"{_staff.UID} {_staff.FullName} {_staff.AIType}");
                CallPatient();

                
                // On this path ConsumeStamina is called without the false argument passed on the
                // other two paths.
                _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast);
            }
            else
            {
                _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast, false);
                // Hand-off is not awaited, so this Execute returns while the next node runs the
                // same patient.
                dtEquipedDeskChairNode.Execute(_patient, clt).Forget();
            }
        }
        else
        {
            // Order: the patient leaves, the bubble shows, and after 1.8 s the staff is freed; one
            // frame later the next patient is called.
            PatientLeave();
            GameSystemLocator.DialogBubbleSystem.ShowDialogBubble(DialogBubbleTriggerType.ThroughoutConsultation, _staff, _patient);
            _staff.ConsumeStamina(FunctionType, AttributeType.WorkEnthusiast, false);
            await UniTask.Delay(1800, false, PlayerLoopTiming.Update, clt);
            DTFinished();
            await UniTask.NextFrame(clt);
            CallPatient();
        }
    }

    async UniTask ConsulationTask(CancellationToken cts)
    {
        var bar = GetAProgressCircle();
        bar.transform.position = _patient.InteractCircleSocket.transform.position;

        // A linked source lets the talking loop be stopped once WhenAny returns, without
        // cancelling the caller's token.
        var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts);
        // Whichever task ends first ends the consultation; the talking loop only exits on
        // cancellation, so in practice this is the progress circle.
        await UniTask.WhenAny(
            bar.Wait(GetDTTime(), this, cts),
            TalkingAnimationTask(linkedCts.Token));
        // Stops the talking loop that WhenAny left running, then frees the source.
        linkedCts.Cancel();
        linkedCts.Dispose();
    }

    async UniTask TalkingAnimationTask(CancellationToken token)
    {
        // Plays the staff's talking clip and then the patient's, each awaited for its own length,
        // until the token is cancelled.
        while (!token.IsCancellationRequested)
        {
            await DTUitl.WaitForAnimationFinish(_staff, AnimationHash.SittingTalking, token);
            await DTUitl.WaitForAnimationFinish(_patient, AnimationHash.SittingTalking, token);
        }
    }

    float GetDTTime()
    {
        // Efficiency is in ten-thousandths: a base of 5000 ms and an efficiency total of 2500 give
        // 5000 / 1.25 = 4000 ms. Uses the illness type and the Diagnostic process, unlike
        // GetTotalTime.
        return _dtInitTime / (1f + _staff.GetTotalTimeAttribute(AttributeType.EfficiencyPercentage, _patient.Illness.Config.IllnessType, ProcessType.Diagnostic) / 10000f);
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
    public override float GetTotalTime()
    {
        // Estimate from the staff's plain efficiency attribute only, without the illness and
        // process terms that GetDTTime adds.
        return _dtInitTime / (1f + _staff.GetAttributeByType(AttributeType.EfficiencyPercentage) / 10000f);
    }
    public override int GetTotalMoney()
    {
        // Fee × (1 + (chair revenue bonus + staff marketing) / 10000) × currency multiplier,
        // truncated. Fee 100, bonuses 1000 and 500, multiplier 1: (int)(100 × 1.15) = 115.
        return (int)(_deskFacility.GetAttributeByType(AttributeType.ConsultationFee) 
                     * (1f 
                        + (_doctorChairFacility.GetAttributeByType(AttributeType.RevenueIncrease) 
                           + _staff.GetAttributeByType(AttributeType.MarketingExpert)) / 10000f) 
                     * GameSystemUtils.CurrencyMultiplier);
    }
}
