/*
 * Models one hospital patient as a pooled actor that moves through a queue of care stages:
 * registration, physical exam, an optional medical-test stage, then treatment. Each stage asks the
 * dispatch system for a zone, joins that zone's waiting line and walks to its checking point.
 * Three pending lists record each exam, test and treatment step and whether it is finished; the
 * test and treatment stages stay active until their list has no unfinished entry. Repeating timers
 * lower HP, drain patience and drop litter; when patience runs out, mood falls and the patient may
 * leave in a rage. A per-frame tick plays illness animations, effects and litter. The usual order
 * is Init, then a spawn method, then BuildProcedure with ExecuteNextProcedure, EnterHospital,
 * LeaveHospital and finally Destroy.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;
using UnityEngine.AI;
using Random = AlkaidEngine.Utility.Random;

/// <summary>
/// Instances come from and go back to MemoryPool (Destroy releases them); Init fills the state from
/// a spawn config and Clear drops scene references and per-patient lists.
/// </summary>
public class Patient : Actor, IMemory
{
    public DTProcedure CurrentDTProcedure => _currentDTProcedure;
    /// <summary>
    /// None until the first ExecuteNextProcedure; AllDTDoneInProcedure treats None as done, so that
    /// first call always dequeues the first stage.
    /// </summary>
    private DTProcedure _currentDTProcedure = DTProcedure.None;
    /// <summary>
    /// Stages still to come, filled by BuildProcedure and consumed one at a time by
    /// ExecuteNextProcedure or StartProcedureByTriageNode.
    /// </summary>
    private Queue<DTProcedure> _dtProcedureQueue = new Queue<DTProcedure>();
    /// <summary>
    /// The initial capacity of 3 only reserves space and is not a limit. The entries are written in
    /// illness-config order by InitProperty, and that order sets the step indices used by
    /// GetInProcessDTStepIndex and VisitDTStep.
    /// </summary>
    public List<PendingMedicalAction> PendingPhysicalExamList = new List<PendingMedicalAction>(3);
    public List<PendingMedicalAction> PendingMedicalTestList = new List<PendingMedicalAction>(3);
    public List<PendingMedicalAction> PendingMedicalTreatmentList = new List<PendingMedicalAction>(3);
    /// <summary>
    /// Chair chosen by GotoTakeChair and cleared on each new zone check; while it is set, its
    /// attribute scales the mood damage taken when patience runs out.
    /// </summary>
    private Facility _curChair;
    /// <summary>
    /// Recorded by every spawn method, even ones that place the body elsewhere, because
    /// LeaveHospital walks the patient back here before Destroy.
    /// </summary>
    private Vector3 _spawnPosition;
    
    /// <summary>
    /// Appends to the queue without clearing it, so it must not run twice without a Clear or
    /// ResetProcedure in between. Physical exam and treatment are always queued; the test stage is
    /// queued only when tests exist. Example: with no tests the queue is Registration,
    /// PhysicalExam, MedicalTreatment.
    /// </summary>
    public void BuildProcedure()
    {
        _dtProcedureQueue.Enqueue(DTProcedure.Registration);
        _dtProcedureQueue.Enqueue(DTProcedure.PhysicalExam);
        if (PendingMedicalTestList.Count != 0)
        {
            _dtProcedureQueue.Enqueue(DTProcedure.MedicalTest);
        }
        _dtProcedureQueue.Enqueue(DTProcedure.MedicalTreatment);
    }

    /// <summary>
    /// Resets only the physical-exam Finished flags; test and treatment flags and the current stage
    /// are kept, and the queue is rebuilt from Registration.
    /// </summary>
    public void ResetProcedure()
    {
        _dtProcedureQueue.Clear();
        
        // 重置体检项状态
        for (int i = 0; i < PendingPhysicalExamList.Count; i++)
        {
            // Copies the element, changes it and writes it back, so the change persists even if
            // PendingMedicalAction is a value type.
            PendingMedicalAction action = PendingPhysicalExamList[i];
            action.Finished = false;
            PendingPhysicalExamList[i] = action;
        }
        
        BuildProcedure();
    }

    /// <summary>
    /// Moves to the next stage only when the current one reports all its steps done; otherwise it
    /// stays in the same stage and asks for a zone again for the next unfinished step. Example: in
    /// MedicalTest with two tests and one finished, the count is 1, so the stage stays MedicalTest
    /// and GetMedicalTestZone is called again.
    /// </summary>
    public void ExecuteNextProcedure()
    {
        if (AllDTDoneInProcedure(_currentDTProcedure))
        {
            // With every stage used up, the patient has finished care; LeaveHospital runs
            // fire-and-forget and no zone is dispatched.
            if (_dtProcedureQueue.Count == 0)
            {
                LeaveHospital(LeaveReason.Cured).Forget();
                return;
            }
            _currentDTProcedure = _dtProcedureQueue.Dequeue();
        }
        
        // Each stage gets both the function to perform and the zone from the dispatch system; a
        // stage with no case here keeps the previous zone and function.
        switch (_currentDTProcedure)
        {
            case DTProcedure.Registration:
            {
                var (functionType, zone) = GameSystemLocator.HospitalDispatchSystem.GetRegistrationZone(this);
                ActionFunction = functionType;
                _currentInteractZone = zone;
                break;
            }
            case DTProcedure.PhysicalExam:
            {
                var (functionType, zone) = GameSystemLocator.HospitalDispatchSystem.GetPhysicalExamZone(this);
                ActionFunction = functionType;
                _currentInteractZone = zone;
                break;
            }
            case DTProcedure.MedicalTest:
            {
                var (functionType, zone) = GameSystemLocator.HospitalDispatchSystem.GetMedicalTestZone(this);
                ActionFunction = functionType;
                _currentInteractZone = zone;
                break;
            }
            case DTProcedure.MedicalTreatment:
            {
                var (functionType, zone) = GameSystemLocator.HospitalDispatchSystem.GetMedicalTreatmentZone(this);
                ActionFunction = functionType;
                _currentInteractZone = zone;
                break;
            }
        }
        // The patient joins the zone's waiting line before the walk starts, and the walk is not
        // awaited, so this method returns at once.
        _currentInteractZone.PatientWaitingLine.Add(this);
        GotoCheckingPosition(_currentInteractZone.GetCheckingPoint(), SimulateDirector.CancelToken).Forget();
    }

    // 获取诊疗过程的总步骤数
    public int GetDTStepCount()
    {
        // Registration is not counted; the total covers only the three pending lists, in the same
        // flattened order used by GetInProcessDTStepIndex and VisitDTStep.
        return PendingPhysicalExamList.Count + PendingMedicalTestList.Count + PendingMedicalTreatmentList.Count;
    }

    // 获取当前步骤的Index
    public int GetInProcessDTStepIndex()
    {
        // Walks exams, then tests, then treatments, counting finished entries until the first
        // unfinished one. Example: exams [done, done] and tests [done, open] give 3. When all are
        // finished it returns the total, which equals GetDTStepCount.
        int index = 0;
        
        for (int i = 0; i < PendingPhysicalExamList.Count; i++)
        {
            if (!PendingPhysicalExamList[i].Finished)
            {
                return index;
            }
            index++;
        }
        
        for (int i = 0; i < PendingMedicalTestList.Count; i++)
        {
            if (!PendingMedicalTestList[i].Finished)
            {
                return index;
            }
            index++;
        }
        
        for (int i = 0; i < PendingMedicalTreatmentList.Count; i++)
        {
            if (!PendingMedicalTreatmentList[i].Finished)
            {
                return index;
            }
            index++;
        }
        
        return index;
    }

    // 访问诊疗步骤序列, 回调中包含Index 和 Function类型
    public void VisitDTStep(Action<int, ZoneFunctionType> callback)
    {
        // Reports every step, finished or not, with its flattened index; callers that need
        // progress can compare the index against GetInProcessDTStepIndex.
        int index = 0;
        
        for (int i = 0; i < PendingPhysicalExamList.Count; i++)
        {
            callback(index, PendingPhysicalExamList[i].FunctionType);
            index++;
        }
        
        for (int i = 0; i < PendingMedicalTestList.Count; i++)
        {
            callback(index, PendingMedicalTestList[i].FunctionType);
            index++;
        }
        
        for (int i = 0; i < PendingMedicalTreatmentList.Count; i++)
        {
            callback(index, PendingMedicalTreatmentList[i].FunctionType);
            index++;
        }
    }
    
    /// <summary>
    /// Only the test and treatment stages wait for their lists to empty; None, Registration and
    /// PhysicalExam count as done whenever ExecuteNextProcedure is called again.
    /// </summary>
    private bool AllDTDoneInProcedure(DTProcedure procedure)
    {
        switch (procedure)
        {
            case DTProcedure.None:
            case DTProcedure.Registration:
                return true;
            case DTProcedure.PhysicalExam:
                return true;
            case DTProcedure.MedicalTest:
                return GetPendingMedicalTestCount() == 0;
            case DTProcedure.MedicalTreatment:
                return GetPendingMedicalTreatmentCount() == 0;
            default:
                return true;
        }
    }

    public ZoneFunctionType GetNextPendingMedicalActionFunctionType()
    {
        // Valid only while the current stage is PhysicalExam, MedicalTest or MedicalTreatment; for
        // any other stage the list stays null and reading its Count throws.
        List<PendingMedicalAction> actionList = null;
        switch (_currentDTProcedure)
        {
            case DTProcedure.PhysicalExam: 
                actionList = PendingPhysicalExamList;
                break;
            case DTProcedure.MedicalTest:
                actionList = PendingMedicalTestList;
                break;
            case DTProcedure.MedicalTreatment:
                actionList = PendingMedicalTreatmentList;
                break;
        }
        // Returns the first unfinished entry in list order, or None when every step of the current
        // stage is finished.
        for (int i = 0; i < actionList.Count; i++)
        {
            if (!actionList[i].Finished)
            {
                return actionList[i].FunctionType;
            }
        }
        return ZoneFunctionType.None;
    }

    public void DTActionFinish(ZoneFunctionType funcType)
    {
        // Has the same precondition as GetNextPendingMedicalActionFunctionType, because the list
        // is chosen from the current stage.
        List<PendingMedicalAction> actionList = null;
        switch (_currentDTProcedure)
        {
            case DTProcedure.PhysicalExam: 
                actionList = PendingPhysicalExamList;
                break;
            case DTProcedure.MedicalTest:
                actionList = PendingMedicalTestList;
                break;
            case DTProcedure.MedicalTreatment:
                actionList = PendingMedicalTreatmentList;
                break;
        }
        // Marks every entry with a matching function type, so duplicates finish together; an
        // unmatched type changes nothing.
        for (int i = 0; i < actionList.Count; i++)
        {
            if (actionList[i].FunctionType == funcType)
            {
                PendingMedicalAction action = actionList[i];
                action.Finished = true;
                actionList[i] = action;
            }
        }
    }
    
    // 动态平衡排队
    public void RecheckingByDynamicBalance(Zone nextZone)
    {
        // Moves the patient to a zone picked by load balancing. Wandering in the old queue stops
        // only if the patient was not already checking, and stopping the patience timer refills
        // Patience to 100. The walk to the new checking point is not awaited.
        _currentInteractZone = nextZone;
        if (AIType != ActorAIType.Checking)
        {
            CancleQueuePerformance();
            AIType = ActorAIType.Checking;
        }
        StopModifyPatienceTimer();
        GotoCheckingPosition(_currentInteractZone.GetCheckingPoint(), SimulateDirector.CancelToken).Forget();
    }
    protected override void OnBeforeCheckingAtZone()
    {
        // Re-arms the one-time waiting-chair bubble and forgets the chair for each zone check, so
        // a new zone can prompt again and the base exhaustion damage applies until another chair
        // is taken.
        bFirstModifyPatience = true;
        _curChair = null;
        AIType = ActorAIType.WaitingInWalking;
    }
    protected override void OnAfterCheckingAtZone()
    {
        // In either kind of zone, patience starts draining only if the patient ended up in one of
        // the waiting states.
        if(_currentInteractZone.ZoneBaseInfo.IsDTZone)
        {
            if (IsInWaitingState())
            {
                StartModifyPatienceTimer();
            }
        }
        else
        {
            if (IsInWaitingState())
            {
                StartModifyPatienceTimer();
            }
        }
    }

    public bool IsInWaitingState()
    {
        // These four states are the ones in which patience is allowed to drain and a low-mood rage
        // exit is allowed.
        if (AIType == ActorAIType.WaitingInWalking ||
            AIType == ActorAIType.WaitingInChair ||
            AIType == ActorAIType.WaitingAToilet ||
            AIType == ActorAIType.MoveToWayPoint)
        {
            return true;
        }

        return false;
    }
    
    public override void OnWillEnterZone()
    {
        // Entering a zone ends the wandering loop and the patience drain, which also refills
        // patience.
        CancleQueuePerformance();
        StopModifyPatienceTimer();
    }
    
    public async UniTask LeaveHospital(LeaveReason reason)
    {
        // Timers stop and the patient leaves the zone and the director's list before any await, so
        // no further ticks or dispatches reach it during the exit walk.
        StopAllTimer();
        _currentInteractZone.OnPatientLeave(this);
        GameBase.Singleton<SimulateDirector>.Instance.RemovePatient(this);
        AIType = ActorAIType.Leave;
        if (reason == LeaveReason.Cured)
        {
            Illness.AddCuredPatientCount();
            GameEvent.Send(PatientEvent.OnPatientCure, this);
            PlayAnimation(AnimationHash.Return);
            // The cured effect is parented to the root and set to zero local position so it sits
            // at the patient's feet.
            var fxInstance = ModuleLocator.GameObjectPool.SpawnGameObjectSync(GameSettings.FX_Cured, RootTransform);
            fxInstance.transform.localPosition = Vector3.zero;
        }
        else
        {
            PlayAnimation(AnimationHash.Walking);
        }
        // Walks to a random waiting spot in the current zone before reacting, so the reward or
        // rage reaction plays there and not at the counter.
        NavMeshAgent.destination = _currentInteractZone.GetRandomWaitingPosition();
        await ReachDestination(SimulateDirector.CancelToken);
        switch (reason)
        {
            case LeaveReason.Cured:
            {
                // The coin amount is the ItemCount of the first unlock entry whose ID matches
                // IllnessID; with no match the floating text shows 0.
                int numToAdd = 0;
                Map mapConfig = GameSystemLocator.PlayerSystem.MapConfig;
                for (int i = 0; i < mapConfig.PatientUnlockList.Count; i++)
                {
                    if(mapConfig.PatientUnlockList[i].ID == IllnessID)
                    {
                        numToAdd = mapConfig.PatientUnlockList[i].ItemCount;
                        break;
                    }
                }
                GameSystemLocator.FloatingTextSystem.AddFloatingText(FloatingTextSocket.position, FloatingTextType.SliverCoin, numToAdd);
                GameSystemLocator.RewardAnimationSystem.AddItem(RewardType.E_CuredRewardInScene, 1, DialogSocket.transform.position, RewardSpaceType.E_Canvas);
                // This wait uses the world token, not the director's CancelToken used for walking.
                await DTUitl.WaitForAnimationFinish(this, AnimationHash.PositiveJudge, GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token);
                BIReporter.OnEvent_cure_patient(this);
                break;
            }
            case LeaveReason.Rage:
                GameSystemLocator.DialogBubbleSystem.ShowDialogBubble(DialogBubbleTriggerType.Rage, this, null);
                GameEvent.Send(PatientEvent.OnPatientRageLeave, this);
                await DTUitl.WaitForAnimationFinish(this, AnimationHash.NegativeJudge, GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token);
                break;
        }
        // The leave event fires after the reaction animation and before the walk back to the spawn
        // point.
        GameEvent.Send(PatientEvent.OnPatientLeave, this);
        if (reason == LeaveReason.Cured)
        {
            PlayAnimation(AnimationHash.Return);
        }
        else
        {
            PlayAnimation(AnimationHash.Walking);
        }
        // After reaching the spawn point the patient is destroyed, which returns its GameObject
        // and the patient itself to their pools.
        NavMeshAgent.destination = _spawnPosition;
        await ReachDestination(SimulateDirector.CancelToken);
        Destroy();
    }
    
    /// <summary>
    /// Counts only unfinished tests; AllDTDoneInProcedure ends the test stage when this reaches 0.
    /// </summary>
    public int GetPendingMedicalTestCount()
    {
        var count = 0;
        foreach (var item in PendingMedicalTestList)
        {
            if(item.Finished == false)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the first unfinished test in list order, or None when all are done.
    /// </summary>
    public ZoneFunctionType GetPendingMedicalTestType()
    {
        foreach (var item in PendingMedicalTestList)
        {
            if (item.Finished == false)
            {
                return item.FunctionType;
            }
        }
        return ZoneFunctionType.None;
    }

    /// <summary>
    /// Same counting for treatments; the treatment stage ends when this reaches 0.
    /// </summary>
    public int GetPendingMedicalTreatmentCount()
    {
        var count = 0;
        foreach (var item in PendingMedicalTreatmentList)
        {
            if(item.Finished == false)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// First unfinished treatment in list order, or None when all are done.
    /// </summary>
    public ZoneFunctionType GetPendingMedicalTreatmentType()
    {
        foreach (var item in PendingMedicalTreatmentList)
        {
            if (item.Finished == false)
            {
                return item.FunctionType;
            }
        }
        return ZoneFunctionType.None;
    }

    public async UniTask GotoTakeChair(Facility chair, Transform chairTransform)
    {
        // The state is set before the walk, so toilet and patience checks already see a seated
        // waiter while the patient is still moving to the chair.
        AIType = ActorAIType.WaitingInChair;
        _curChair = chair;
        // Any earlier wander or chair walk is cancelled first. The new source is linked to the
        // world token, so either CancleQueuePerformance or a world cancel stops this walk.
        _cancleFindPathTokenSource?.Cancel();
        _cancleFindPathTokenSource?.Dispose();
        _cancleFindPathTokenSource = CancellationTokenSource.CreateLinkedTokenSource(GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token);
        
        await MoveToDestination(chairTransform.position, _cancleFindPathTokenSource.Token);
        // Uses the chair's rotation so the sitting animation lines up with the seat.
        RootTransform.rotation = chairTransform.rotation;
        PlayAnimation(AnimationHash.IdleToSitting);
    }

    public void CancleQueuePerformance()
    {
        // The field is nulled after dispose, so repeated calls do nothing; since GotoTakeChair
        // shares this source, this also stops a walk to a chair.
        if (_cancleFindPathTokenSource != null)
        {
            _cancleFindPathTokenSource.Cancel();
            _cancleFindPathTokenSource.Dispose();
            _cancleFindPathTokenSource = null;
        }
    }

    /// <summary>
    /// Wanders inside the zone's waiting area until cancelled: it picks a random waiting position,
    /// polls until arrival, stands idle for 2 s and repeats. Cancelling the token makes the awaited
    /// Yield or Delay throw OperationCanceledException, so the loop usually ends through that
    /// exception.
    /// </summary>
    public async UniTask StartQueuePerformance()
    {
        AIType = ActorAIType.WaitingInWalking;
        _cancleFindPathTokenSource?.Dispose();
        _cancleFindPathTokenSource = CancellationTokenSource.CreateLinkedTokenSource(GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token);
        var token = _cancleFindPathTokenSource.Token;
        while (!token.IsCancellationRequested)
        {
            PlayAnimation(AnimationHash.Walking);
            NavMeshAgent.destination = _currentInteractZone.GetRandomWaitingPosition();
            while (!token.IsCancellationRequested)
            {
                // While a path is still being computed, remainingDistance is not yet reliable, so
                // the loop yields a frame instead of testing arrival.
                if (NavMeshAgent.pathPending == true)
                {
                    await UniTask.Yield(token);
                    continue;
                }
                if (NavMeshAgent.remainingDistance <= NavMeshAgent.stoppingDistance)
                {
                    break;
                }
                // Arrival is checked every 200 ms instead of every frame.
                await UniTask.Delay(200, cancellationToken: token);
            }
            // Warping the agent to its own position stops it in place before the idle pose starts.
            NavMeshAgent.Warp(RootTransform.position);
            PlayAnimation(AnimationHash.IdleStand);
            await UniTask.Delay(2000, cancellationToken: token);
        }
    }
    
    public override bool TryToGoToToilet()
    {
        // Only seated or walking waiters can break off for the toilet; any other state leaves the
        // patient where it is.
        if (AIType != ActorAIType.WaitingInChair && AIType != ActorAIType.WaitingInWalking) return false;
        
        // The report is sent before the toilet search, so it also fires when no toilet is free.
        BIReporter.OnEvent_add_mechanism_active(_currentInteractZone,2);
        
        var toiletZone = GameSystemLocator.HospitalDispatchSystem.GetToiletZone(_subdistrict);
        if (toiletZone == null || toiletZone.IsFull())
        {
            return false;
        }
        
        // 更新病人动态平衡选区记录
        StopModifyPatienceTimer();
        // Saves the care zone and function so AfterUsingToilet can send the patient back to the
        // same place.
        _PendingDTZone = _currentInteractZone;
        _pendingFunctionType = ActionFunction;
        _currentInteractZone.OnPatientLeave(this);
        _currentInteractZone = toiletZone;
        ActionFunction = ZoneFunctionType.RelieveOneself;
        // The patient joins the toilet zone's pending lineup, not its waiting line, then walks
        // there without waiting.
        _currentInteractZone.PendingLineupActors.Add(this);
        
        GotoCheckingPosition(_currentInteractZone.GetCheckingPoint(), SimulateDirector.CancelToken).Forget();
        GameEvent.Send(HospitalEvent.OnUrgeToUrinate, this);
        return true;
    }
    
    public override async UniTaskVoid AfterUsingToilet(CancellationToken clt)
    {
        //恢复至上次作业的动态平衡选区
        _currentInteractZone = _PendingDTZone;
        ActionFunction = _pendingFunctionType;
        await UniTask.NextFrame(cancellationToken:clt);
        StartModifyToiletNeedTimer();
        _currentInteractZone.PatientWaitingLine.Add(this);
        GotoCheckingPosition(_currentInteractZone.GetCheckingPoint(), clt).Forget();
    }
    
    /// <summary>
    /// The value -1 means the patient is in no cleaning area.
    /// </summary>
    private int _lastCleanTriggerID = -1;
    /// <summary>
    /// Entering the same trigger again is ignored; entering a different trigger replaces the trash
    /// bin.
    /// </summary>
    public void OnEnterCleanArea(TrashBinFacility trashBin, int triggerId)
    {
        if (triggerId == _lastCleanTriggerID)
        {
            return;
        }
        _currentTrashBin = trashBin;
        _lastCleanTriggerID = triggerId;
    }

    public void OnExitCleanArea(int triggerId)
    {
        // Clears only when leaving the most recently entered area. Example: enter 5, enter 7, exit
        // 5 keeps the bin from trigger 7.
        if (triggerId == _lastCleanTriggerID)
        {
            _lastCleanTriggerID = -1;
            _currentTrashBin = null;
        }
    }

    /// <summary>
    /// Receives the litter dropped by OnDropLitter; while it is null, dropped litter goes nowhere.
    /// </summary>
    private TrashBinFacility _currentTrashBin;
    
    #region 动画

    /// <summary>
    /// Last animation requested through PlayAnimation, recorded even while an illness animation
    /// hides it, so DoIllnessBehavior can cross-fade back to it.
    /// </summary>
    private int _lastedAnimationHash;
    public override void PlayAnimation(int animationHash)
    {
        _lastedAnimationHash = animationHash;
        // While an illness animation plays, requests are only recorded; the Animator is not
        // touched until the behaviour ends.
        if (_isInIllnessBehavior)
        {
            return;
        }
        base.PlayAnimation(animationHash);
    }

    #endregion

    #region 属性
    public override string FullName => _fullName;

    public string Desc => _desc;

    /// <summary>
    /// Valid only after InitAppearance has loaded the appearance config.
    /// </summary>
    public string PortaitIcon => _appearanceConfig.Icon;

    public PatientAppearanceConfig AppearanceConfig => _appearanceConfig;
    private string _fullName = string.Empty;
    private string _desc = string.Empty;
    private PatientAppearanceConfig _appearanceConfig;
    public int AppearanceID { get; set; }

    public int SpawnDataID { get; set; }

    public int IllnessID { get; set; }

    public int MaxHP { get; set; }
    public int HP { get; set; }

    public int MaxMood { get; set; }
    public int Mood { get; set; }

    /// <summary>
    /// Starts at 100 and drops by PatienceModifyDelta on each patience tick; it is refilled to 100
    /// whenever the timer stops or runs out.
    /// </summary>
    public int Patience { get; set; }

    /// <summary>
    /// Given in milliseconds; the timer receives it divided by 1000.
    /// </summary>
    public int PatienceModifyInterval { get; set; }
    public int PatienceModifyDelta { get; set; }
    /// <summary>
    /// Mood lost each time patience reaches 0, before any chair scaling.
    /// </summary>
    public int PatienceExhaustDamage { get; set; }

    public int ToiletBar { get; set; }

    public int AbandonTreatmentProbability { get; set; }
    // 最大容忍卫生度
    public int MaxCleanlinessReq { get; set; }
    // 最小容忍卫生度
    public int MinCleanlinessReq { get; set; }
    // 偏好美观度
    public int AestheticReq { get; set; }
    // 掉落垃圾间隔(ms)
    public int DropLitterInterval { get; set; }
    // 掉落垃圾数量
    public int DropLitterValue { get; set; }
    // 随地垃圾影响心情比率
    public int LitterAffectMood { get; set; }
    
    #endregion
    /// <summary>
    /// Resolved from IllnessID in InitProperty; its config supplies the exam, test and treatment
    /// steps, the HP and MP damage and the phenotype lists.
    /// </summary>
    public Illness Illness;
    /// <summary>
    /// Lets the waiting-chair bubble show at most once per zone check.
    /// </summary>
    private bool bFirstModifyPatience = true;
    /// <summary>
    /// Saved zone and function to return to after a toilet trip.
    /// </summary>
    private Zone _PendingDTZone;
    private ZoneFunctionType _pendingFunctionType;

    #region 生命周期
    public void Init(int subdistrict, PatientSpawnDataConfig spawnDataConfig)
    {
        // The order matters: the patient must be initialised before a spawn method runs, since the
        // spawn methods use the subdistrict and the token source set here.
        UID = ActorIDGenerator.MakePatientID();
        _subdistrict = subdistrict;
        InitProperty(spawnDataConfig);
        InitAppearance(spawnDataConfig);
        // Linked to the director's token, so cancelling either one stops the waiting-slot walks
        // and the illness behaviours that use this source.
        _patientCancelTokenSource = CancellationTokenSource.CreateLinkedTokenSource(SimulateDirector.CancelToken);
    }

    public void Clear()
    {
        _dtProcedureQueue.Clear();
        PendingPhysicalExamList.Clear();
        PendingMedicalTestList.Clear();
        PendingMedicalTreatmentList.Clear();
        // Phenotype objects go back to their pool before the lists are cleared, so none are
        // released twice and none are leaked.
        for (int i = 0; i < _inHospitalPhenotypes.Count; i++)
        {
            MemoryPool.Release(_inHospitalPhenotypes[i]);
        }
        for (int i = 0; i < _outHospitalPhenotypes.Count; i++)
        {
            MemoryPool.Release(_outHospitalPhenotypes[i]);
        }
        _inHospitalPhenotypes.Clear();
        _outHospitalPhenotypes.Clear();
        
        // Scene references are dropped so a reused instance cannot touch the GameObject that
        // belonged to its previous life.
        RootTransform = null;
        NavMeshAgent = null;
        Animator = null;
        DialogSocket = null;
        InteractCircleSocket = null;
        WarningMsgSocket = null;
        FloatingTextSocket = null;
        AIType = ActorAIType.None;
        _currentDTProcedure = DTProcedure.None;
        _isInIllnessBehavior = false;
        _bInHospital = false;
    }

    public void Destroy()
    {
        // Timers stop first so no callback runs on a pooled patient. The cancellation ends pending
        // phenotype work, and the GameObject is returned only if one was spawned.
        StopAllTimer();
        _patientCancelTokenSource.Cancel();
        _patientCancelTokenSource.Dispose();
        if (RootTransform != null)
        {
            GameSystemLocator.PatientSystem.RestorePatientGameObject(this);
        }
        MemoryPool.Release(this);
    }

    public void Tick()
    {
        // Expected to run once per frame, since phenotype timing adds GameTime.DeltaTime on each
        // call.
        TickPhenotype();
    }

    #endregion
    
    #region 上场

    public async UniTask SpawnToWorld(CancellationToken clt)
    {
        // Spawns at the entrance and starts the care flow at once, before AI values and phenotypes
        // are set.
        var spawnPoint = GameBase.Singleton<SimulateDirector>.Instance.GetPatientSpawnPoint(_subdistrict);
        _spawnPosition = spawnPoint.position;
        await SpawnAndInit(_spawnPosition, clt);
        BuildProcedure();
        ExecuteNextProcedure();
        InitAIAttributes();
        InitPhenotype();
    }

    /// <summary>
    /// Places the patient directly at a waiting point and builds no procedure; StartProcedure or
    /// StartProcedureByTriageNode starts care later.
    /// </summary>
    public async UniTask SpawnToWaitingPoint(WaitingPoint waitingPoint, CancellationToken clt)
    {
        var spawnPoint = GameBase.Singleton<SimulateDirector>.Instance.GetPatientSpawnPoint(_subdistrict);
        _spawnPosition = spawnPoint.position;
        await SpawnAndInit(waitingPoint.WaitingTransform.position, clt);
        RootTransform.rotation = waitingPoint.WaitingTransform.rotation;
        // Only the sitting and crouching postures change the animation; any other posture keeps
        // the default.
        switch (waitingPoint.Posture)
        {
            case WaitingPosture.Sitting:
                PlayAnimation(AnimationHash.Sitting);
                break;
            case WaitingPosture.Crouch:
                PlayAnimation(AnimationHash.IdleSquat);
                break;
        }
        InitAIAttributes();
        InitPhenotype();
    }

    /// <summary>
    /// Both the spawn and the walk use the patient's own token, so cancelling the patient stops
    /// them; clt is only logged when the slot has no transform.
    /// </summary>
    public async UniTask SpawnToWorld(WaitingSlot waitingSlot, CancellationToken clt)
    {
        var spawnPoint = GameBase.Singleton<SimulateDirector>.Instance.GetPatientSpawnPoint(_subdistrict);
        _spawnPosition = spawnPoint.position;
        await SpawnAndInit(_spawnPosition, _patientCancelTokenSource.Token);
        if (waitingSlot.WaitingPoint.WaitingTransform == null)
        {
            Log.Info(clt.IsCancellationRequested);
        }
        await MoveToDestination(waitingSlot.WaitingPoint.WaitingTransform.position, _patientCancelTokenSource.Token);
        RootTransform.rotation = waitingSlot.WaitingPoint.WaitingTransform.rotation;
        switch (waitingSlot.WaitingPoint.Posture)
        {
            case WaitingPosture.Sitting:
                PlayAnimation(AnimationHash.Sitting);
                break;
            case WaitingPosture.Crouch:
                PlayAnimation(AnimationHash.IdleSquat);
                break;
        }
        // Reached is set only after the walk and the posture change, so a slot is not marked as
        // occupied while the patient is still walking to it.
        waitingSlot.Reached = true;
        InitAIAttributes();
        InitPhenotype();
    }

    public async UniTask MoveToWaitingSlot(WaitingSlot slot)
    {
        await MoveToDestination(slot.WaitingPoint.WaitingTransform.position, _patientCancelTokenSource.Token);
        // Reached is set as soon as the walk completes, before the rotation is applied.
        slot.Reached = true;
        RootTransform.rotation = slot.WaitingPoint.WaitingTransform.rotation;
    }

    /// <summary>
    /// Used for patients spawned at a waiting point, whose procedure was not built at spawn.
    /// </summary>
    public void StartProcedure()
    {
        BuildProcedure();
        ExecuteNextProcedure();
    }

    public void StartProcedureByTriageNode(TriageNode node)
    {
        BuildProcedure();
        // Takes the first stage directly, skipping the done check and the dispatch call; the
        // triage node supplies the zone and function and then runs the visit itself.
        _currentDTProcedure = _dtProcedureQueue.Dequeue();
        _currentInteractZone = node.Zone;
        ActionFunction = node.FunctionType;
        node.Execute(this, SimulateDirector.CancelToken).Forget();
    }

    public async UniTask SpawnForGuide(Vector3 spawnPosition)
    {
        // The body appears at the given position, but the exit target is still the regular spawn
        // point; AI values, phenotypes and the procedure wait for ExitGuide.
        var spawnPoint = GameBase.Singleton<SimulateDirector>.Instance.GetPatientSpawnPoint(_subdistrict);
        _spawnPosition = spawnPoint.position;
        await SpawnAndInit(spawnPosition, SimulateDirector.CancelToken);
    }

    public void ExitGuide()
    {
        // Finishes what SpawnToWorld would have done after spawning.
        BuildProcedure();
        ExecuteNextProcedure();
        InitAIAttributes();
        InitPhenotype();
    }
    
    private async UniTask SpawnAndInit(Vector3 spawnPosition, CancellationToken clt)
    {
        // If the token is cancelled during the asynchronous spawn, an OperationCanceledException
        // is thrown, so callers stop before using a half-set-up patient.
        GameObject gameObj = await GameSystemLocator.PatientSystem.SpawnPatientGameObject(this, spawnPosition, Quaternion.identity, clt);
        if (clt.IsCancellationRequested)
        {
            throw new OperationCanceledException();
        }
        RootTransform = gameObj.transform;
        // Sockets are looked up by child name under the root; an absent child leaves its socket
        // null.
        InteractCircleSocket = RootTransform.Find("InteractCircle");
        WarningMsgSocket = RootTransform.Find("WarningMsgSocket");
        DialogSocket = RootTransform.Find("DialogSocket");
        FloatingTextSocket = RootTransform.Find("FloatingTextSocket");
        Animator = gameObj.GetComponent<Animator>();
        NavMeshAgent = gameObj.GetComponent<NavMeshAgent>();
        // Warping places the agent exactly on the spawn point on the NavMesh before any
        // destination is set.
        NavMeshAgent.Warp(spawnPosition);
        NavMeshAgent.acceleration = 50;
        _monoBridge = gameObj.GetComponent<PatientMonoBridge>();
        // The bridge gets a back-reference so it can call into this patient.
        _monoBridge.SetPatient(this);
    }
    
    private void InitAppearance(PatientSpawnDataConfig spawnDataConfig)
    {
        // The selector is pooled and released once the weighted pick of an appearance ID is made.
        var weightSelector = MemoryPool.Acquire<RandomWeightSelector>();
        foreach (var randomWeight in spawnDataConfig.AppearancePool)
        {
            weightSelector.Add(randomWeight.Weight, randomWeight.Value);
        }
        AppearanceID = weightSelector.SelectOne();
        MemoryPool.Release(weightSelector);
        _appearanceConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.PatientAppearanceTable.Get(AppearanceID);
        
        // 角色名字随机
        var firstNameId = GameSystemLocator.RandomNamingSystem.GetFirstNameID(GenderType.RandomAll);
        var familyNameId = GameSystemLocator.RandomNamingSystem.GetFamilyNameID();

        // The localized first name and family name are joined with a dot and a space.
        _fullName = GameBase.Singleton<ConfigProvider>.Instance.Tables.RandomNameTable.Get(firstNameId).Name.Localize() + ". " + GameBase.Singleton<ConfigProvider>.Instance.Tables.RandomNameTable.Get(familyNameId).Name.Localize();
        
        // 随机描述
        var (val1, val2) = GetTraits();
        // The description template gets two distinct traits as its format arguments.
        _desc = ModuleLocator.Localization.GetString(_appearanceConfig.DescIdPool.GetRandomItem(), val1, val2);
    }
    
    private (string, string) GetTraits()
    {
        // Fewer than two traits cannot give a distinct pair, so an error is logged and two empty
        // strings are returned.
        if (_appearanceConfig.TraitIdPool.Count < 2)
        {
            Log.Error($"病人外观配置的Trait数量不足2个, AppearanceID: {AppearanceID}");
            return ("", "");
        }
        
        int poolCount = _appearanceConfig.TraitIdPool.Count;
        int val1Index = Random.GetRandom(0, poolCount);
        string val1 = ModuleLocator.Localization.GetString(_appearanceConfig.TraitIdPool[val1Index]);
        
        // The second index is drawn again until it differs from the first. Example: from a pool of
        // 3 with a first index of 1, only index 0 or 2 is accepted.
        int val2Index = Random.GetRandom(0, poolCount);
        while (val2Index == val1Index)
        {
            val2Index = Random.GetRandom(0, poolCount);
        }
        string val2 = ModuleLocator.Localization.GetString(_appearanceConfig.TraitIdPool[val2Index]);
        
        return (val1, val2);
    }
    
    #endregion

    #region 属性
    private void InitProperty(PatientSpawnDataConfig spawnDataConfig)
    {
        SpawnDataID = spawnDataConfig.Id;
        IllnessID = spawnDataConfig.IllnessId;
        Illness = GameSystemLocator.IllnessSystem.GetIllness(IllnessID);

        // ToiletBar, MaxHP, MaxMood and Patience are fixed at 100, while the current HP and Mood
        // come from random ranges in the spawn config.
        ToiletBar = 100;
        
        MaxHP = 100;
        HP = Random.GetRandom(spawnDataConfig.MinHP, spawnDataConfig.MaxHP);
        
        MaxMood = 100;
        Mood = Random.GetRandom(spawnDataConfig.MinMood, spawnDataConfig.MaxMood);
        
        Patience = 100;
        PatienceModifyInterval = spawnDataConfig.PatienceModifyInterval;
        PatienceModifyDelta = Random.GetRandom(spawnDataConfig.MinPatienceDelta, spawnDataConfig.MaxPatience + 1);
        PatienceExhaustDamage = spawnDataConfig.PatienceExhaustDamage;
        
        MaxCleanlinessReq = spawnDataConfig.MaxCleanlinessReq;
        MinCleanlinessReq = spawnDataConfig.MinCleanlinessReq;
        
        AestheticReq = Random.GetRandom(spawnDataConfig.MinAestheticReq, spawnDataConfig.MaxAestheticReq + 1);
        
        // The starting chance to abandon treatment is global, not per spawn config.
        AbandonTreatmentProbability = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.InitialAbandonTreatmentProbability;

        DropLitterInterval = spawnDataConfig.DropLitterInterval;
        DropLitterValue = spawnDataConfig.DropLitterValue;
        
        LitterAffectMood = spawnDataConfig.LitterAffectMood;
        
        // The pending steps are built in illness-config order, all unfinished, and that order sets
        // the sequence of steps within each stage.
        foreach (var method in Illness.Config.PhysicalExamMethod)
        {
            PendingPhysicalExamList.Add(new PendingMedicalAction()
            {
                FunctionType = method.DependencyFunction,
            });
        }
        
        foreach (var method in Illness.Config.MedicalTestMethod)
        {
            PendingMedicalTestList.Add(new PendingMedicalAction()
            {
                FunctionType = method.DependencyFunction,
                Finished = false,
            });
        }
        
        foreach (var method in Illness.Config.MedicalTreatmentMethod)
        {
            PendingMedicalTreatmentList.Add(new PendingMedicalAction()
            {
                FunctionType = method.DependencyFunction,
                Finished = false,
            });
        }
    }
    public bool IsIllnessLocked()
    {
        return !Illness.IsUnlocked;
    }
    public void EnterHospital()
    {
        // Guarded by a flag, so a second call does not start more timers or notify the system
        // again; the flag also switches phenotype ticking to the in-hospital list.
        if (_bInHospital)
        {
            return;
        }
        _bInHospital = true;
        StartDefaultTimer();
        GameSystemLocator.PatientSystem.OnPatientArrive(this);
    }
    #endregion

    #region 治疗过程
    public void ChangeAttachmentAfterTreatment()
    {
        _monoBridge.AfterTreatment();
    }
    #endregion

    #region Timer
    /// <summary>
    /// Each timer field holds 0 when no timer is running; the start methods test for 0 before
    /// adding a timer, and StopAllTimer resets the fields to 0.
    /// </summary>
    private PatientMonoBridge _monoBridge;
    private int _modifyPatienceTimer;
    private int _modifyHpTimer;
    private int _modifyMpTimer;
    private int _dropLitterTimer;
    private bool _bInHospital;
    private CancellationTokenSource _patientCancelTokenSource;
    
    private void StartDefaultTimer()
    {
        StartModifyHPTimer();
        StartModifyMPTimer();
        StartDropLitterTimer();
    }

    private void StartModifyHPTimer()
    {
        // An illness with no HP damage never starts the timer; a timer that is already running is
        // kept instead of being duplicated.
        if (Illness.Config.HpDamage == 0)
        {
            return;
        }
        if (_modifyHpTimer != 0)
        {
            return;
        }
        // The interval comes from a global table in milliseconds and is converted to seconds for
        // the repeating timer.
        _modifyHpTimer = ModuleLocator.Timer.AddTimer(OnModifyHP, GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.ModifyHpIntervalTime / 1000f, true);
    }

    private void OnModifyHP(object[] arg)
    {
        // HP is lowered by the illness damage each tick and is not clamped here.
        HP -= Illness.Config.HpDamage;
    }

    private void StartModifyMPTimer()
    {
        if (Illness.Config.MpDamage == 0)
        {
            return;
        }
        if (_modifyMpTimer != 0)
        {
            return;
        }
        _modifyMpTimer = ModuleLocator.Timer.AddTimer(OnModifyMP, GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.ModifyMpIntervalTime / 1000f, true);
    }

    private void OnModifyMP(object[] arg)
    {
    }
    
    public void StartDropLitterTimer()
    {
        // An interval of 0 turns littering off for this patient.
        if (DropLitterInterval == 0)
        {
            return;
        }
        if (_dropLitterTimer != 0)
        {
            return;
        }

        _dropLitterTimer = ModuleLocator.Timer.AddTimer(OnDropLitter, DropLitterInterval / 1000f, true);
    }

    private void OnDropLitter(object[] arg)
    {
        // Litter is dropped only while the cleaning feature is unlocked and the patient is inside
        // a cleaning area that set a bin.
        if (GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.Clean))
        {
            _currentTrashBin?.AddLitter(DropLitterValue);
        }
    }

    #region 耐心值
    
    public void StartModifyPatienceTimer()
    {
        // Does nothing if a timer is already running, so repeated zone checks cannot stack
        // patience drains.
        if (_modifyPatienceTimer != 0)
        {
            return;
        }
        _modifyPatienceTimer = ModuleLocator.Timer.AddTimer(OnModifyPatience, PatienceModifyInterval / 1000f, true);
    }
    public void StopModifyPatienceTimer()
    {
        // Stopping also refills patience, so each new waiting period starts from 100; the remove
        // call runs even when the field is 0.
        Patience = 100;
        ModuleLocator.Timer.RemoveTimer(_modifyPatienceTimer);
        _modifyPatienceTimer = 0;
    }
    #endregion
    
    public void ModifyHpWhenInTreatment(ZoneFunctionType zoneFunctionType, int Duration=0)
    {
        // The state bar shows HP before healing and the amount healed, on a 100 scale, and HP is
        // raised afterwards.
        int delta = Illness.GetTreatmentRecoverHpValue(zoneFunctionType);
        GameSystemLocator.StateBarSystem.PopupStateBar(this, StateBarUsage.Health,HP, delta, 100, Duration);
        HP += delta;
    }
    #endregion
    
    #region 厕所需求度
    protected override void InitAIAttributes()
    {
        // Seeds the toilet need from the seconds within the current real-time minute. Example: 30
        // s into a minute gives 0.5, and 90 × 0.5 = 45; the result always lies between 0 and 89.
        float minuteFraction = GameTime.RealtimeSinceStartup % 60f / 60f;
        int intValue = 90;
        ToiletNeedValue = (int)(intValue * minuteFraction);
        _toiletChangeDelta = Formula.GetToiletNeedDelta();
    }
    #endregion

    #region 心情/耐心

    private void OnModifyPatience(object[] arg)
    {
        if (_modifyPatienceTimer == 0)
        {
            Log.Error(_fullName + " 修改耐心值的定时器已经被移除,但依然收到修改耐心值的回调");
        }
        // With a delta of 30, patience goes 100, 70, 40, 10, -20, so exhaustion happens on the
        // fourth tick and patience is refilled to 100.
        Patience -= PatienceModifyDelta;
        if (Patience <= 0)
        {
            Patience = 100;
            var moodBeforeChange = Mood;
            // The mood before the change is kept so the bubble check can detect mood crossing the
            // threshold of 30.
            var damage = GetPatienceExhaustDamage();
            Mood -= damage;
            // The leave check runs before the bubbles, so a patient who leaves still gets its mood
            // popup.
            TryToLeaveHospitalByLowMood();
            TryTriggerBubbleCauseByPatience(moodBeforeChange, damage);
        }
    }

    private int GetPatienceExhaustDamage()
    {
        // Walking waiters, with no chair set, take the base damage; a seated waiter's damage is
        // scaled by its chair's attribute.
        if (_curChair == null)
        {
            return PatienceExhaustDamage;
        }
        
        var ratio = _curChair.GetAttributeByType(AttributeType.PatiencePossibility);
        return (int)(PatienceExhaustDamage * (1 + ratio / 10000));
    }

    private void TryTriggerBubbleCauseByPatience(int moodBeforeModify, int delta)
    {
        // The mood drop is always shown. The waiting-chair bubble appears only once per zone
        // check, when the zone's chair is not built yet, and it replaces the low-mood bubble for
        // that tick.
        GameSystemLocator.StateBarSystem.PopupStateBar(this, StateBarUsage.Mood, moodBeforeModify, -delta, 100, 0);
        if (bFirstModifyPatience)
        {
            var waitingChair = _currentInteractZone.GetAWaitingChair();
            if (waitingChair != null && !waitingChair.HasBuilt())
            {
                GameSystemLocator.DialogBubbleSystem.ShowDialogBubble(DialogBubbleTriggerType.NeedWaitingChair, this, waitingChair);
                bFirstModifyPatience = false;
                return;
            }
        }
        // The low-mood bubble fires only when mood crosses below 30. Example: 35 to 25 shows it,
        // 25 to 15 does not.
        if (Mood < 30 && moodBeforeModify >= 30)
        {
            GameSystemLocator.DialogBubbleSystem.ShowDialogBubble(DialogBubbleTriggerType.PatienceLossTerrible, this, _currentInteractZone);
        }
    }
    
    private void TryToLeaveHospitalByLowMood()
    {
        // Three gates must all pass before the patient leaves: a waiting state, mood below 30 and
        // a successful discontinuation roll.
        if (IsInWaitingState() == false)
        {
            return;
        }

        if (Mood >= 30)
        {
            return;
        }
        
        if (Formula.RollForTreatmentDiscontinuation(this) == false)
        {
            return;
        }

        // The wander loop is cancelled before leaving so it stops steering the agent during the
        // exit walk.
        CancleQueuePerformance();
        LeaveHospital(LeaveReason.Rage).Forget();
    }

    #endregion
    
    private void StopAllTimer()
    {
        if (_modifyHpTimer != 0)
        {
            ModuleLocator.Timer.RemoveTimer(_modifyHpTimer);
            _modifyHpTimer = 0;
        }
        if (_modifyPatienceTimer != 0)
        {
            ModuleLocator.Timer.RemoveTimer(_modifyPatienceTimer);
            _modifyPatienceTimer = 0;
        }
        if (_modifyMpTimer != 0)
        {
            ModuleLocator.Timer.RemoveTimer(_modifyMpTimer);
            _modifyMpTimer = 0;
        }

        // The toilet-need timer is one of the base class's timers; it is stopped here as well, so
        // no callback reaches a leaving or pooled patient.
        if (_modifyToiletNeedTimer != 0)
        {
            ModuleLocator.Timer.RemoveTimer(_modifyToiletNeedTimer);
            _modifyToiletNeedTimer = 0;
        }
        if (_dropLitterTimer != 0)
        {
            ModuleLocator.Timer.RemoveTimer(_dropLitterTimer);
            _dropLitterTimer = 0;
        }
    }

    #region 等候次级病征表现行为
    
    // 待机状态可以让动画机转换到特殊动画，恢复行为才切换回待机动画
    private List<IllnessPhenotype> _inHospitalPhenotypes = new List<IllnessPhenotype>();
    /// <summary>
    /// Used before EnterHospital; once in the hospital, only the in-hospital list is ticked.
    /// </summary>
    private List<IllnessPhenotype> _outHospitalPhenotypes = new List<IllnessPhenotype>();

    private void InitPhenotype()
    {
        for (int i = 0; i < Illness.Config.Phenotypes.Count; i++)
        {
            IllnessPhenotype illnessPhenotype = MemoryPool.Acquire<IllnessPhenotype>();
            IllnessPhenotypeConfig illnessPhenotypeConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessPhenotypeTable.Get(Illness.Config.Phenotypes[i]);
            illnessPhenotype.IllnessPhenotypeConfig = illnessPhenotypeConfig;
            // Each phenotype gets its own random interval between the configured lower and upper
            // bounds, so two patients with the same illness are out of step.
            illnessPhenotype.IntervalTime = Mathf.Lerp(illnessPhenotypeConfig.LowerBound, illnessPhenotypeConfig.Upperbound, (float)Random.GetRandomDouble());;
            _inHospitalPhenotypes.Add(illnessPhenotype);
        }
        for (int i = 0; i < Illness.Config.PhenotypesOut.Count; i++)
        {
            IllnessPhenotype illnessPhenotype = MemoryPool.Acquire<IllnessPhenotype>();
            IllnessPhenotypeConfig illnessPhenotypeConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessPhenotypeTable.Get(Illness.Config.PhenotypesOut[i]);
            illnessPhenotype.IllnessPhenotypeConfig = illnessPhenotypeConfig;
            illnessPhenotype.IntervalTime = Mathf.Lerp(illnessPhenotypeConfig.LowerBound, illnessPhenotypeConfig.Upperbound, (float)Random.GetRandomDouble());;
            _outHospitalPhenotypes.Add(illnessPhenotype);
        }
    }

    private void TickPhenotype()
    {
        if (_bInHospital)
        {
            TickPhenotype(_inHospitalPhenotypes);
        }
        else
        {
            TickPhenotype(_outHospitalPhenotypes);
        }
    }

    private void TickPhenotype(List<IllnessPhenotype> illnessPhenotypes)
    {
        // A cleared patient, whose state is None, runs no phenotypes.
        if (AIType == ActorAIType.None)
        {
            return;
        }
        
        for (int i = 0; i < illnessPhenotypes.Count; i++)
        {
            var illnessPhenotype = illnessPhenotypes[i];
            // Time builds up until the interval is reached. A phenotype that falls due while the
            // patient is performing, in the toilet room or busy with another behaviour is reset to
            // 0 anyway, so it waits a full interval again.
            if (illnessPhenotype.AccumulatedTime < illnessPhenotype.IntervalTime)
            {
                illnessPhenotype.AccumulatedTime += GameTime.DeltaTime;
                continue;
            }
            
            illnessPhenotype.AccumulatedTime = 0;
            if (AIType == ActorAIType.DTPerforming)
            {
                continue;
            }
            if (AIType == ActorAIType.InToiletRoom)
            {
                continue;
            }

            // 当前在播放上个病征动画，不执行下一个
            if (_isInIllnessBehavior)
            {
                continue;
            }
            
            // The busy flag is set before the asynchronous behaviour starts, so any other
            // phenotype due in the same frame is skipped.
            _isInIllnessBehavior = true;
            DoIllnessBehavior(illnessPhenotype.IllnessPhenotypeConfig, _patientCancelTokenSource.Token).Forget();
        }
    }

    // 当前行为是否正在进行中
    private bool _isInIllnessBehavior;
    public async UniTask DoIllnessBehavior(IllnessPhenotypeConfig illnessPhenotypeConfig, CancellationToken token)
    {
        if (token.IsCancellationRequested)
        {
            return;
        }
        // The agent is held still while the illness animation plays, and its speed is restored at
        // the end.
        float cachedSpeed = NavMeshAgent.speed;
        NavMeshAgent.speed = 0;
        int animationHash = GetAnimationHash(illnessPhenotypeConfig.PhenotypeIndex);
        Animator.Play(animationHash, 0, 0.0f);
        // Waits one frame so the Animator reports the new clip before its length is read below.
        await UniTask.NextFrame(token);
        PlayPhenotypeEffect(illnessPhenotypeConfig, token);
        await UniTask.WaitForSeconds(Animator.GetCurrentAnimatorStateInfo(0).length, false, PlayerLoopTiming.Update, token);
        _isInIllnessBehavior = false;
        
        // 如果前一个动画是"VFX_Zhan_SitStatic", 播放的时候会被"VFX_Zhan_Sit_To_Idle"打断
        if (_lastedAnimationHash == AnimationHash.IdleToSitting)
        {
            _lastedAnimationHash = AnimationHash.Sitting;
        }
        Animator.CrossFade(_lastedAnimationHash, 0.1f, 0);
        
        NavMeshAgent.speed = cachedSpeed;
    }
    private void PlayPhenotypeEffect(IllnessPhenotypeConfig illnessPhenotypeConfig, CancellationToken token)
    {
        // One delayed task is started for each effect entry. EffectFiles, SocketTypes, PosOffsets
        // and Rotations are read at the same index, so they must be at least as long as
        // EffectDelays.
        for(int i = 0; i < illnessPhenotypeConfig.EffectDelays.Count; i++)
        {
            PlayPhenotypeEffect(illnessPhenotypeConfig, i, token).Forget();
        }
    }

    private async UniTaskVoid PlayPhenotypeEffect(IllnessPhenotypeConfig illnessPhenotypeConfig, int index, CancellationToken token)
    {
        // Each effect waits for its own delay, then is attached to the configured socket with its
        // local offset, rotation and unit scale.
        await UniTask.WaitForSeconds(illnessPhenotypeConfig.EffectDelays[index], false, PlayerLoopTiming.Update, token);

        // 播放特效
        var fxInsatnce = ModuleLocator.GameObjectPool.SpawnGameObjectSync(illnessPhenotypeConfig.EffectFiles[index], _monoBridge.GetSocket(illnessPhenotypeConfig.SocketTypes[index]).transform);
        var offset = illnessPhenotypeConfig.PosOffsets[index];
        fxInsatnce.transform.localPosition = new Vector3(offset.AxisX, offset.AxisY, offset.AxisZ);
        var rotation = illnessPhenotypeConfig.Rotations[index];
        fxInsatnce.transform.localEulerAngles = new Vector3(rotation.AxisX, rotation.AxisY, rotation.AxisZ);
        fxInsatnce.transform.localScale = Vector3.one;
        
        // 产生垃圾,要保证是第一个特效播放后才产生垃圾, 否则需要单独配置参数
        if (index == 0 && illnessPhenotypeConfig.LitterCount != 0)
        {
            GeneratePhenotypeLitter(illnessPhenotypeConfig, token).Forget();
        }
    }

    private async UniTaskVoid GeneratePhenotypeLitter(IllnessPhenotypeConfig illnessPhenotypeConfig, CancellationToken token)
    {
        await UniTask.WaitForSeconds(illnessPhenotypeConfig.LitterSpawnDelay, false, PlayerLoopTiming.Update, token);

        // The litter is placed along the patient's facing. Example: an offset of 0.5 puts it half
        // a unit in front of the root.
        var offsetVec = illnessPhenotypeConfig.LitterPosOffset * RootTransform.forward;
        var spawnPos = RootTransform.position + offsetVec;
        
        VomitContainerAgent agent = MemoryPool.Acquire<VomitContainerAgent>();
        agent.Init(spawnPos, illnessPhenotypeConfig.LitterFile, true);
        agent.AddLitter(illnessPhenotypeConfig.LitterCount);
        // The litter holder is handed to the cleaning dispatch system as one that is released
        // automatically.
        GameSystemLocator.CleanDispatchSystem.AddAutoReleaseVomit(agent);
    }
    
    private int GetAnimationHash(int phenotypeIndex)
    {
        // The phenotype animation is chosen to match the current pose (standing or walking,
        // sitting, or squatting) and the phenotype index from 1 to 4.
        var curAni = Animator.GetCurrentAnimatorStateInfo(0);
        int aniHash = curAni.shortNameHash;;
        if (aniHash == AnimationHash.Walking || aniHash == AnimationHash.IdleStand)
        {
            switch (phenotypeIndex)
            {
                case 1:
                    return AnimationHash.StandPhenotype1;
                case 2:
                    return AnimationHash.StandPhenotype2;
                case 3:
                    return AnimationHash.StandPhenotype3;
                case 4:
                    return AnimationHash.StandPhenotype4;
            }
        }
        if (aniHash == AnimationHash.Sitting || aniHash == AnimationHash.ToiletIdleToSitting)
        {
            switch (phenotypeIndex)
            {
                case 1:
                    return AnimationHash.SitPhenotype1;
                case 2:
                    return AnimationHash.SitPhenotype2;
                case 3:
                    return AnimationHash.SitPhenotype3;
                case 4:
                    // In the sitting pose, index 4 maps to the first sitting phenotype.
                    return AnimationHash.SitPhenotype1;
            }
        }
        if (aniHash == AnimationHash.IdleSquat)
        {
            switch (phenotypeIndex)
            {
                case 1:
                    return AnimationHash.SquatPhenotype1;
                case 2:
                    return AnimationHash.SquatPhenotype2;
                case 3:
                    return AnimationHash.SquatPhenotype3;
                case 4:
                    return AnimationHash.SquatPhenotype4;
            }
        }
        // Any other pose or index falls back to the first standing phenotype.
        return AnimationHash.StandPhenotype1;
    }
    
    #endregion
}
