/*
 * Runs one cleaner through a chain of cleaning jobs. Dispatch code starts it with StartToWork for
 * a trash bin or StartToCleanGlobalVomit for loose vomit. Each job walks the cleaner to the
 * target, shows a progress circle for GetTime, then consumes stamina. After a job, TryToInterrupt
 * may send the cleaner to the toilet or to rest. Otherwise the node takes the nearest pending
 * trash bin, then the first queued vomit, and returns to the office only when both are empty. The
 * cleaner's AIType is the shared state that IsCleanerAvailable reads, and _returnToOfficeCts lets
 * new work cancel the trip back to the office.
 */
#nullable enable
using System.Collections.Generic;
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using ProtoHelper;
using UnityEngine;

public class CleanerNode : DTNode {
    /// <summary>
    /// Set in Organize to the last staff listed in the meta node; every job and stamina change acts
    /// on this one cleaner.
    /// </summary>
    Cleaner _cleaner;

    /// <summary>
    /// Source of the base CleanTime that GetTime divides down.
    /// </summary>
    Facility _janitorsClosetFacility;

    /// <summary>
    /// Staff position of the cleaning equipment cabinet, where an Idle cleaner goes before cleaning
    /// global vomit.
    /// </summary>
    GameObject _cabinetInteractionGO;

    /// <summary>
    /// Non-null only after a job chain ends in ReturnToOffice; new work cancels it to stop the walk
    /// and the resting that follows.
    /// </summary>
    CancellationTokenSource _returnToOfficeCts;

    public CleanerNode(DTNodeMeta meta) {
        FunctionType = meta.FunctionType;
        DTMetaNode   = meta;
    }

    /// <summary>
    /// ReturnToOffice counts as available because both start methods cancel that trip. Working and
    /// CleanerRecover do not count.
    /// </summary>
    public bool IsCleanerAvailable() {
        var cleanerAiType = _cleaner.AIType;
        return cleanerAiType == ActorAIType.Idle ||
               cleanerAiType == ActorAIType.ReturnToOffice;
    }

    /// <summary>
    /// The bin is flagged IsInClean synchronously, before the fire-and-forget chain runs, and
    /// ExecuteCleanWork sets it again.
    /// </summary>
    public void StartToWork(TrashBinFacility trashBinFacility, CancellationToken clt) {
        _cleaner.AIType = ActorAIType.Working;

        trashBinFacility.IsInClean = true;

        // 取消正在赶往 office 的任务
        _returnToOfficeCts?.Cancel();
        _returnToOfficeCts?.Dispose();
        // Nulling after Dispose makes a later call skip the cancel instead of touching a disposed
        // source.
        _returnToOfficeCts = null;

        ExecuteCleanWork(trashBinFacility, clt).Forget();
    }

    /// <summary>
    /// oldAIType is read before it is overwritten with Working, so the detour below still sees the
    /// earlier state.
    /// </summary>
    public async UniTaskVoid StartToCleanGlobalVomit(PollutantAgent pollutantAgent, CancellationToken clt) {
        var oldAIType = _cleaner.AIType;
        _cleaner.AIType = ActorAIType.Working;

        // 取消正在赶往 office 的任务
        _returnToOfficeCts?.Cancel();
        _returnToOfficeCts?.Dispose();
        _returnToOfficeCts = null;

        // A cleaner that was heading back to the office goes straight to the vomit without the
        // cabinet stop.
        if (oldAIType == ActorAIType.Idle) // 如果之前在idle, 则先需要移动到工具柜处
        {
            await _cleaner.MoveToDestination(_cabinetInteractionGO.transform.position, clt);

            // The two-second pause at the cabinet uses the same token, so cancelling clt stops the
            // job before any cleaning.
            await UniTask.WaitForSeconds(2f, cancellationToken: clt);
        }

        CleanGlobalVomit(pollutantAgent, clt).Forget();
    }

    async UniTask CleanGlobalVomit(PollutantAgent pollutantAgent, CancellationToken clt) {

        // A stopping distance of 1 here, against 0.5 for trash bins and litter, stops the cleaner
        // farther from loose vomit.
        _cleaner.NavMeshAgent.stoppingDistance = 1;
        await _cleaner.MoveToDestination(pollutantAgent.GetPosition(), clt);

        // With updatePosition off, the NavMeshAgent no longer moves the transform while the sweep
        // animation plays. It is turned back on after the sweep, and TryToInterrupt also sets it.
        _cleaner.NavMeshAgent.updatePosition = false;

        var prog = GetAProgressCircle();
        prog.transform.position = _cleaner.InteractCircleSocket.transform.position;

        _cleaner.PlaySweepBehavior();
        await prog.Wait(GetTime(), this, clt);
        _cleaner.StopSweepBehavior();

        _cleaner.ConsumeStamina(FunctionType, AttributeType.CleaningHobbyist);

        // The vomit agent goes back to the pool before the next job is picked, so it cannot be
        // handed out again by this chain.
        MemoryPool.Release(pollutantAgent);

        _cleaner.NavMeshAgent.updatePosition = true;

        // On true the cleaner has been sent to the toilet or to rest, and this chain stops here.
        if (TryToInterrupt())
            return;

        // The next job is picked in the same order as ExecuteCleanWork: nearest pending bin, then
        // queued vomit, then the office.
        var nextTrashBin = GameSystemLocator.CleanDispatchSystem.GetNearestPendingCleanTrashBin(
            _cleaner.RootTransform.position);
        if (nextTrashBin != null) {
            ExecuteCleanWork(nextTrashBin, clt).Forget();
        }
        else {
            var nextVomit = GameSystemLocator.CleanDispatchSystem.PopTheFirstVomitContainerAgent();
            if (nextVomit != null) {
                CleanGlobalVomit(nextVomit, clt).Forget();
            }
            else {
                // The linked source is cancelled by clt or by StartToWork or
                // StartToCleanGlobalVomit, whichever comes first.
                _returnToOfficeCts = CancellationTokenSource.CreateLinkedTokenSource(clt);
                ReturnToOffice(_returnToOfficeCts.Token).Forget();
            }
        }
    }

    /// <summary>
    /// Each follow-up job is started with Forget, so the chain moves on as a series of
    /// fire-and-forget calls rather than one awaited loop.
    /// </summary>
    async UniTaskVoid ExecuteCleanWork(TrashBinFacility trashBinFacility, CancellationToken clt) {
        trashBinFacility.IsInClean = true;
        // A bin that needs cleaning first goes through CleanTrashBin, which then continues into
        // CleanLitter. Otherwise only the overflow is swept.
        if (trashBinFacility.NeedCleanFirst()) {
            var isOk = await CleanTrashBin(trashBinFacility, clt);
            // False means an interrupt happened; the callee has already cleared IsInClean and
            // redirected the cleaner.
            if (!isOk)
                return;
        }
        else {
            var isOk = await CleanLitter(trashBinFacility, clt);
            if (!isOk)
                return;
        }

        // The flag is cleared only after full success, so other dispatch does not pick up a bin
        // this cleaner is still working on.
        trashBinFacility.IsInClean = false;

        // 接下来做另一件事: 1.另一个垃圾桶  2.全局呕吐物（不是垃圾桶里面的）  3.回到办公室继续休息
        // 1
        var nextTrashBin = GameSystemLocator.CleanDispatchSystem.GetNearestPendingCleanTrashBin(
            _cleaner.RootTransform.position);
        if (nextTrashBin != null) {
            ExecuteCleanWork(nextTrashBin, clt).Forget();
            return;
        }

        // 2
        var vomitContainer = GameSystemLocator.CleanDispatchSystem.PopTheFirstVomitContainerAgent();
        if (vomitContainer != null) {
            CleanGlobalVomit(vomitContainer, clt).Forget();
            return;
        }

        _returnToOfficeCts = CancellationTokenSource.CreateLinkedTokenSource(clt);
        ReturnToOffice(_returnToOfficeCts.Token).Forget();
    }

    /// <summary>
    /// Stopping distance 0 makes the cleaner stand exactly at BornTransform before taking its
    /// rotation.
    /// </summary>
    async UniTaskVoid ReturnToOffice(CancellationToken clt) {
        _cleaner.AIType = ActorAIType.ReturnToOffice;
        _cleaner.NavMeshAgent.updatePosition = true;
        _cleaner.NavMeshAgent.stoppingDistance = 0;
        await _cleaner.MoveToDestination(_cleaner.BornTransform.transform.position, clt);
        _cleaner.RootTransform.rotation = _cleaner.BornTransform.transform.rotation;

        // The rest that follows runs under the same linked token, so cancelling _returnToOfficeCts
        // also stops stamina recovery.
        _cleaner.PlayAnimation(AnimationHash.IdleToSitting);

        // 加速恢复体力
        RestingTask(clt).Forget();
    }


    /// <summary>
    /// The bin itself is cleaned first (OnSweepUp). An interrupt then skips CleanLitter; otherwise
    /// its result becomes this method's result.
    /// </summary>
    async UniTask<bool> CleanTrashBin(TrashBinFacility trashBinFacility, CancellationToken clt) {
        _cleaner.NavMeshAgent.stoppingDistance = 0.5f;
        _cleaner.NavMeshAgent.updatePosition = true;
        await _cleaner.MoveToDestination(trashBinFacility.FacilityGo.transform.position, clt);

        _cleaner.NavMeshAgent.updatePosition = false;
        _cleaner.PlayAnimation(AnimationHash.AS_CleanGarbage);
        var prog = GetAProgressCircle();
        prog.transform.position = _cleaner.InteractCircleSocket.transform.position;
        await prog.Wait(GetTime(), this, clt);

        trashBinFacility.OnSweepUp();
        _cleaner.ConsumeStamina(FunctionType, AttributeType.CleaningHobbyist);

        if (TryToInterrupt()) {
            trashBinFacility.IsInClean = false;
            return false;
        }

        return await CleanLitter(trashBinFacility, clt);
    }

    /// <summary>
    /// Each overflow litter is swept in chunks of GetSweepCount until empty. Example: litter 5 with
    /// a sweep count of 2 takes three sweeps of 2, 2 and 1. Vomit agents are each removed in a
    /// single sweep.
    /// </summary>
    async UniTask<bool> CleanLitter(TrashBinFacility trashBinFacility, CancellationToken clt) {
        while (trashBinFacility.OverFlowLitters.Count != 0) {
            var targetLitter = trashBinFacility.OverFlowLitters[0];
            while (targetLitter.GetLitterCount() > 0) {
                await SweepPollutantAgent(trashBinFacility
                                        , targetLitter
                                        , _cleaner.GetSweepCount(), clt);

                // The interrupt check comes before release, so a partly swept litter stays at
                // index 0 and is resumed next time.
                if (TryToInterrupt()) {
                    trashBinFacility.IsInClean = false;
                    return false;
                }
            }

            MemoryPool.Release(targetLitter);
            trashBinFacility.OverFlowLitters.Remove(targetLitter);
        }

        // The vomit's whole count is passed as the chunk, so one sweep clears it.
        while (trashBinFacility.VomitAgents.Count != 0) {
            var targetVomit = trashBinFacility.VomitAgents[0];
            await SweepPollutantAgent(trashBinFacility, targetVomit, targetVomit.GetLitterCount(), clt);
            MemoryPool.Release(targetVomit);
            trashBinFacility.VomitAgents.Remove(targetVomit);

            // Unlike litter, this vomit is already released and removed when the interrupt is
            // checked.
            if (TryToInterrupt()) {
                trashBinFacility.IsInClean = false;
                return false;
            }
        }

        return true;
    }

    async UniTask SweepPollutantAgent(TrashBinFacility     trashBinFacility,
                                      PollutantAgent       pollutantAgent,
                                      int                  sweepLitter,
                                      CancellationToken clt) {
        // The agent is re-enabled for the walk because the previous sweep left updatePosition off.
        _cleaner.NavMeshAgent.stoppingDistance = 0.5f;
        _cleaner.NavMeshAgent.updatePosition = true;
        await _cleaner.MoveToDestination(pollutantAgent.GetPosition(), clt);

        _cleaner.NavMeshAgent.updatePosition = false;
        var prog = GetAProgressCircle();
        prog.transform.position = _cleaner.InteractCircleSocket.transform.position;
        _cleaner.PlaySweepBehavior();
        await prog.Wait(GetTime(), this, clt);
        _cleaner.StopSweepBehavior();

        // The overflow count drops by what this sweep takes: the chunk, or what is left when that
        // is less.
        trashBinFacility.DecreaseOverFlowCount(Mathf.Min(sweepLitter, pollutantAgent.GetLitterCount()));
        _cleaner.ConsumeStamina(FunctionType, AttributeType.CleaningHobbyist);

        // RemoveLitter runs after DecreaseOverFlowCount, so the minimum above uses the count from
        // before this sweep.
        pollutantAgent.RemoveLitter(sweepLitter);
    }

    /// <summary>
    /// Returns true when the cleaner is redirected. Otherwise it restores Working and returns false
    /// so the caller keeps cleaning.
    /// </summary>
    bool TryToInterrupt() {
        _cleaner.AIType = ActorAIType.Idle;
        _cleaner.NavMeshAgent.updatePosition = true;

        // A toilet trip returns true without setting Working again.
        if (_cleaner.ToiletNeedValue >= 100 && _cleaner.TryToGoToToilet())
            return true;

        if (_cleaner.Stamina <= 0) {
            _cleaner.AIType = ActorAIType.CleanerRecover;
            // If no staff lounge in this subdistrict has a free resting node, ?. yields null and
            // the cleaner rests at its born point instead.
            var nextRestingNode =
                GameSystemLocator.HospitalDispatchSystem
                                 .GetAvailableZoneByZoneType((_cleaner.Subdistrict, ZoneType.StaffLounge))
                                ?.GetAvailableRestingUSNode();
            if (nextRestingNode != null) {
                // The resting node runs on the world token, not the job token, so it outlives this
                // job chain.
                nextRestingNode.Execute(_cleaner, Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
            }
            else {
                ReturnToTakeARest(SimulateDirector.CancelToken).Forget();
            }

            return true;
        }

        _cleaner.AIType = ActorAIType.Working;
        return false;
    }

    async UniTaskVoid ReturnToTakeARest(CancellationToken clt) {
        _cleaner.AIType = ActorAIType.CleanerRecover;
        _cleaner.NavMeshAgent.stoppingDistance = 0;
        await _cleaner.MoveToDestination(_cleaner.BornTransform.transform.position, clt);
        _cleaner.RootTransform.rotation = _cleaner.BornTransform.transform.rotation;

        _cleaner.PlayAnimation(AnimationHash.IdleToSitting);
        RestingTask(clt).Forget();
    }

    /// <summary>
    /// Example: stamina 40 of 100 with recoverValue 25 takes three rounds, 65, 90 and then past
    /// 100, because the loop checks only that stamina is below max.
    /// </summary>
    async UniTaskVoid RestingTask(CancellationToken clt) {
        var recoverTime  = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.WorkerRestTime;
        var recoverValue = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.WorkerRestRecoverStamin;

        _cleaner.AIType = ActorAIType.CleanerRecover;
        // 恢复体力
        while (_cleaner.Stamina < _cleaner.StaminaMax) {
            await UniTask.Delay(recoverTime, cancellationToken: clt);

            // Each round waits for the phone-call animation to finish before adding stamina and
            // sitting back down.
            await DTUitl.WaitForAnimationFinish(_cleaner, AnimationHash.AS_StandingMoblileCalling, clt);

            _cleaner.ModifyStamina(recoverValue);
            _cleaner.PlayAnimation(AnimationHash.IdleSit);
        }

        // The cleaner becomes Idle, and so available, only once stamina reaches max. If stamina is
        // already full, the loop is skipped and Idle is set at once.
        _cleaner.AIType = ActorAIType.Idle;
    }

    /// <summary>
    /// Example: CleanTime 10 with EfficiencyPercentage 1500 and CleaningHobbyist 500 gives 10 / (1
    /// + 2000/10000) ≈ 8.33. The two attributes are read as parts per ten thousand.
    /// </summary>
    float GetTime() {
        return _janitorsClosetFacility.GetAttributeByType(AttributeType.CleanTime)
               / (1 + (_cleaner.GetAttributeByType(AttributeType.EfficiencyPercentage) +
                       _cleaner.GetAttributeByType(AttributeType.CleaningHobbyist)
                      )
                      / 10000f);
    }

    public override void Organize() {
        foreach (var staffMetaNode in DTMetaNode.Staffs) {
            _cleaner = Zone.GetStaffByIndex(staffMetaNode.Index) as Cleaner;
            _staffList.Add(_cleaner);
        }

        foreach (var deviceProviderDesc in DTMetaNode.DeviceProviders) {
            // Providers are matched by position type, so any provider whose PosType equals the
            // cabinet's StaffOperation is taken, and the last match wins.
            if (deviceProviderDesc.PosType.Equals(ServiceDeviceToDTPos.GetDTPosType(ServiceDeviceType.CleaningEquipmentCabinet))) {
                _cabinetInteractionGO = deviceProviderDesc.StaffPos;
            }
        }

        // BindFacility keeps only the janitor's closet, which GetTime needs.
        foreach (var facilityMetaNode in DTMetaNode.Facilities) {
            var facility = Zone.GetFacilityByID(facilityMetaNode.FacilityInstanceID);
            BindFacility(facility);
        }

        Validate();
    }

    protected override void BindFacility(Facility facility) {
        if (facility.FacilityType == FacilityType.Janitorscloset) {
            _janitorsClosetFacility = facility;
        }
    }

    /// <summary>
    /// Registers with CleanDispatchSystem, the same system that hands out the next bin and vomit in
    /// the job chain.
    /// </summary>
    protected override void OnNotifyNodeValidated() {
        GameSystemLocator.CleanDispatchSystem.RegisterCleanerNode(this);
    }

    protected override void PatientLeave() {
    }

    protected override void DTFinished() {
    }

    protected override void ProcessPatientPayment() {
    }
}
