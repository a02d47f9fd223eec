/*
 * Abstract base for non-player characters: it drives movement through a NavMeshAgent with async
 * UniTask loops that poll path progress, plays animations, and runs a repeating timer that raises
 * a toilet need. GotoCheckingPosition and MoveToWayPoint share one cancellation source, so
 * starting either one cancels whatever move was running before. A checking visit walks to a
 * target, pauses, then calls the subclass hooks around the current zone's ActorChecking. When the
 * toilet need reaches 100, the timer stops itself and hands control to the subclass through
 * TryToGoToToilet.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;

/// <summary>
/// 所有NPC的基类
/// </summary>
public abstract class Actor
{
    /// <summary>
    /// Earliest game time at which a floating text may show at once; it starts at the creation
    /// time, so the first call only shows at once after time has moved on.
    /// </summary>
    private float _nextFloatingTextTime = GameTime.Time;
    private ActorAIType _aiType;                    // AI状态
    protected Zone _currentInteractZone;            // 当前交互的区域

    public ActorAIType AIType
    {
        get => _aiType;
        set => _aiType = value;
    }

    public Zone CurrentZone
    {
        get => _currentInteractZone;
    }

    public GameConfig.ZoneFunctionType ActionFunction;
    /// <summary>
    /// Owned here: each new move cancels and disposes the previous source before making a new one,
    /// so only the latest path task stays live.
    /// </summary>
    protected CancellationTokenSource _cancleFindPathTokenSource;

    public int UID;
    public NavMeshAgent NavMeshAgent;
    public Animator Animator;
    public Transform RootTransform;
    public Transform InteractCircleSocket;
    public Transform WarningMsgSocket;
    public Transform DialogSocket;
    public Transform FloatingTextSocket;

    /// <summary>
    /// Amount added to ToiletNeedValue on each timer tick; InitAIAttributes sets it from
    /// Formula.GetToiletNeedDelta (currently 5).
    /// </summary>
    protected int _toiletChangeDelta;
    public int ToiletNeedValue;
    /// <summary>
    /// Handle from ModuleLocator.Timer; 0 means no timer is running.
    /// </summary>
    protected int _modifyToiletNeedTimer;


    public abstract void OnWillEnterZone();

    /// <summary>
    /// _currentInteractZone must already be set by the subclass, because it is used without a null
    /// check after the walk and the pause.
    /// </summary>
    public async UniTask GotoCheckingPosition(Transform destination, CancellationToken cancellationToken)
    {
        AIType = ActorAIType.Checking;
        PlayAnimation(AnimationHash.Walking);
        _cancleFindPathTokenSource?.Cancel();
        _cancleFindPathTokenSource?.Dispose();
        // Linking to the caller's token means either the caller or a later move can cancel this
        // walk.
        _cancleFindPathTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        var clt = _cancleFindPathTokenSource.Token;
        Vector3 rightPos = destination.position;
        await MoveToDestination(rightPos, clt);
        RootTransform.rotation = destination.rotation;

        PlayAnimation(AnimationHash.IdleStand);
        // Waits on the linked token too, so a newer move also stops the pause and the zone check
        // after it.
        await UniTask.Delay(200, cancellationToken: clt);

        OnBeforeCheckingAtZone();

        _currentInteractZone.ActorChecking(this);
        // One frame passes between the zone's ActorChecking and OnAfterCheckingAtZone.
        await UniTask.Yield();

        OnAfterCheckingAtZone();
    }

    protected virtual void OnBeforeCheckingAtZone()
    {
    }

    protected virtual void OnAfterCheckingAtZone()
    {
    }

    public async UniTaskVoid MoveToWayPoint(Vector3 destionation, Vector3 dir)
    {
        AIType = ActorAIType.MoveToWayPoint;
        _cancleFindPathTokenSource?.Cancel();
        _cancleFindPathTokenSource?.Dispose();
        // Fire-and-forget with no caller token; only the world token or a later move can cancel
        // it.
        _cancleFindPathTokenSource = CancellationTokenSource.CreateLinkedTokenSource(GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token);

        await MoveToDestination(destionation, _cancleFindPathTokenSource.Token);
        // Reached only if the walk was not cancelled, because cancellation normally comes out of
        // the awaited delay as an exception.
        AIType = ActorAIType.WaitingAToilet;
        RootTransform.rotation = Quaternion.LookRotation(dir);
    }

    public virtual string FullName => string.Empty;
    public Transform BornTransform { get; protected set; }

    public int Subdistrict => _subdistrict;
    protected int _subdistrict;

    /// <summary>
    /// 重置/初始化AI的相关属性
    /// </summary>
    protected virtual void InitAIAttributes()
    {
        ToiletNeedValue = 0;
        // The need starts at 0; with a delta of 5 it reaches 100 after 20 effective ticks.
        _toiletChangeDelta = Formula.GetToiletNeedDelta();
    }

    /// <summary>
    /// Throttles texts to one per interval. With a 1 s interval and a next time of 9: a call at 10
    /// shows at once and sets the next time to 11; a call at 10.3 waits 0.7 s and sets 12; a call
    /// at 10.5 waits 1.5 s, so queued texts come out one second apart.
    /// </summary>
    public async UniTask ShowFloatingText(FloatingTextType floatingType, int value, CancellationToken clt)
    {
        if (GameTime.Time > _nextFloatingTextTime)
        {
            _nextFloatingTextTime = GameTime.Time + GameSettings.FloatingTextIntervalTime;
            GameSystemLocator.FloatingTextSystem.AddFloatingText(FloatingTextSocket.position, floatingType, value);
        }
        else
        {
            var remainTime = _nextFloatingTextTime - GameTime.Time;
            _nextFloatingTextTime += GameSettings.FloatingTextIntervalTime;
            await UniTask.Delay((int)(remainTime * 1000), cancellationToken: clt);
            GameSystemLocator.FloatingTextSystem.AddFloatingText(FloatingTextSocket.position, floatingType, value);
        }
    }

    /// <summary>
    /// 等待到达目的地
    /// </summary>
    /// <returns></returns>
    public async UniTask ReachDestination(CancellationToken clt)
    {
        // Unlike MoveToDestination, this sets no destination, uses the bare stoppingDistance,
        // skips the pathStatus check and does not warp; it only polls every 100 ms until the agent
        // is close enough.
        while (true)
        {
            if (NavMeshAgent.pathPending)
            {
                await UniTask.Yield(clt);
            }
            else
            {
                if (NavMeshAgent.remainingDistance <= NavMeshAgent.stoppingDistance)
                {
                    break;
                }
                await UniTask.Delay(100, cancellationToken: clt);
            }
        }
    }

    /// <summary>
    /// 移动到目标点
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="clt"></param>
    /// <returns></returns>
    public async UniTask MoveToDestination(Vector3 destination, CancellationToken clt, float stopDistance = 0f)
    {
        // 设置目标
        NavMeshAgent.destination = destination;

        // 计算目标距离阈值，系统未设置到达目标点距离的时候，使用默认值
        float distanceThreshold = GameSettings.AIDistanceThreshold + NavMeshAgent.stoppingDistance;

        PlayAnimation(AnimationHash.Walking);
        // Arrival needs a finished path calculation, a remaining distance within the threshold
        // (for example a stoppingDistance of 0.5 gives 0.55) and a complete path, so a partial
        // path keeps the loop polling until cancellation.
        while (!clt.IsCancellationRequested)
        {
            if (NavMeshAgent.pathPending)
            {
                // 等待更多帧以便路径计算
                await UniTask.Yield(clt);
            }
            else
            {
                // 检查剩余距离和路径状态
                if (NavMeshAgent.remainingDistance <= distanceThreshold &&
                    NavMeshAgent.pathStatus == NavMeshPathStatus.PathComplete)
                {
                    break;
                }

                // 等待直到下一个更新周期
                await UniTask.Delay(100, cancellationToken: clt);
            }
        }

        // NavMeshAgent的destination会有默认的精度值，可能会导致角色到达目标点后，NavMeshAgent的destination还在，然后影响下一次的移动，因此临时这么处理
        NavMeshAgent.Warp(RootTransform.position);
        // Runs after arrival, or at once if the token was already cancelled before the loop
        // started.
        PlayAnimation(AnimationHash.IdleStand);
    }

    /// <summary>
    /// 向目标转向
    /// </summary>
    public async UniTask RotationToTarget(Transform target, float duration, CancellationToken clt)
    {
        // 计算目标方向
        Vector3 targetDirection = target.position - RootTransform.position;
        // 计算目标旋转
        Quaternion targetRotation = Quaternion.LookRotation(targetDirection);

        // 记录开始时间
        float startTime = GameTime.Time;

        // Each frame lerps from the already-rotated current rotation with t = elapsed/duration, so
        // the turn eases in faster than a linear one; the loop ends once elapsed passes duration,
        // which can leave the last step just short of the target.
        while (!clt.IsCancellationRequested)
        {
            float elapsed = GameTime.Time - startTime;
            if (elapsed > duration)
                break;

            // 执行平滑旋转
            RootTransform.rotation = Quaternion.Lerp(
                RootTransform.rotation,
                targetRotation,
                elapsed / duration
            );

            await UniTask.Yield(clt);
        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="animationHash"></param>
    public virtual void PlayAnimation(int animationHash)
    {
        // Restarts the state from normalized time 0 on layer 0, even if it is already playing.
        Animator.Play(animationHash, 0, 0f);
    }

    protected void StartModifyToiletNeedTimer()
    {
        // The configured interval is in milliseconds; the timer takes seconds and repeats.
        long msToGetToiletLimit = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.ModifyToiletNeedIntervalTime;
        _modifyToiletNeedTimer = ModuleLocator.Timer.AddTimer(OnModifyToiletNeed, msToGetToiletLimit / 1000f, true);
    }

    protected void StopModifyToiletNeedTimer()
    {
        ModuleLocator.Timer.RemoveTimer(_modifyToiletNeedTimer);
        _modifyToiletNeedTimer = 0;
    }

    /// <summary>
    /// Ticks do nothing until the Toilet feature is unlocked. The return value of TryToGoToToilet
    /// is ignored, and ToiletNeedValue is not reset here; InitAIAttributes sets it back to 0.
    /// </summary>
    private void OnModifyToiletNeed(object[] arg)
    {
        // 没达到解锁区域的不触发便秘
        if (GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameConfig.GameplayFeatureType.Toilet) == false)
        {
            return;
        }

        ToiletNeedValue += _toiletChangeDelta;
        if (ToiletNeedValue >= 100)
        {
            // The error is only logged; the actor still tries to go to the toilet.
            if (AIType == ActorAIType.Leave)
            {
                Log.Error("在离开的路上，触发了厕所需求");
            }

            StopModifyToiletNeedTimer();
            TryToGoToToilet();
        }
    }

    public abstract bool TryToGoToToilet();

    public abstract UniTaskVoid AfterUsingToilet(CancellationToken clt);
}
