/*
 * Runs one hospital zone in a Unity scene. It loads its instance and base configs through its
 * ZoneMetaNode, mirrors the build, ribbon-cutting and unlock progress that PlayerSystem persists,
 * and switches scene nodes and HUDs per ZoneState. Building runs TryToBuild, then the
 * StartupBuildTask timer, then OnBuildingComplete (pending ribbon cutting), then a click into
 * RibbonCuttingAsync, and ends in OnRibbonCuttingComplete, which marks the zone available and
 * builds its starting facilities. In a DT zone, arriving patients either enter a free DTNode or
 * are filed as PendingDTPatientDescriptor waiters, seated on waiting chairs when a seat is free,
 * until a node pulls them through GetPatientInWaitingQueue. Non-DT zones instead line actors up on
 * waypoints built from the meta node's queue points and hand them to USNodes. Init must run before
 * the other members, since it sets the configs and collider most of them read.
 */
using ProtoHelper;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameConfig;
using System;
using AlkaidEngine;
using Utility = AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using GameProto;

public class Zone : IComparable<Zone>
{
    /// <summary>
    /// Id of the running rapid response timer; 0 means no timer, which EndRapidResponseMode checks
    /// and OnRapidResponseModeTimeOut restores.
    /// </summary>
    private int _rapidResponseModeTimerID;

    #region Zone info part

    /// <summary>
    /// Assigned by TryToBuild and SetZoneState; OnClick and SetHoverHUDActive branch on it.
    /// </summary>
    private ZoneState                                      _zoneState;
    private ZoneMetaNode                                   _metaNode;
    private ZoneInstConfig                                 _zoneInstConfig;
    private ZoneBaseInfoConfig                             _zoneBaseInfo; //区域基础信息表（ZoneBaseInfo.xlsx）
    /// <summary>
    /// Zone level from PlayerSystem; Init reports an unbuilt zone, stored as level 0, as level 1.
    /// </summary>
    private int                                    _level = 0;
    private List<ZoneFunctionType>                         _functionTypes;

    /// <summary>
    /// Experience needed for the next level, recomputed by CalculateMaxExp in Init and Upgrade;
    /// int.MaxValue when the level table has no row for the current level.
    /// </summary>
    private int                                    _maxExp = 0;

    /// <summary>
    /// Set true in Init when PlayerSystem has a stored level, or in OnRibbonCuttingComplete;
    /// ParentAvailable reads only the root zone's value.
    /// </summary>
    private bool            _available = false;     // 当前的可用状态

    private BoxCollider                      _boxCollider;
    private ZoneHoverHUD                     _zoneHoverHUD;
    /// <summary>
    /// Id of the build countdown timer; 0 means none is running, which lets StartupBuildTask avoid
    /// starting a second one.
    /// </summary>
    private int                              _buildingTimerID;

    private List<Zone>     _childZones = new List<Zone>();
    private List<Facility> _facilities = new List<Facility>(6);
    private List<Staff>    _staffs     = new List<Staff>();

    public readonly List<DTNode> WaitStaffNodes = new List<DTNode>();
    public readonly Queue<Staff> WaitStaffQueue = new Queue<Staff>();
    #endregion


    #region Public things

    public int Id { get; set; }
    
    public int BaseID => _zoneBaseInfo.Id;

    public UnityEngine.GameObject SceneRoot {
        get;
        set;
    }
    public ZoneState      ZoneState            => _zoneState;
    public List<Facility> Facilities           => _facilities;
    public List<Staff>    Staff                => _staffs;
    public Zone           ParentZone {
        get;
        set;
    }
    public List<Zone>     ChildZones           => _childZones;
    /// <summary>
    /// Assigning a non-null meta node loads _zoneInstConfig from its ZoneInstanceID and then
    /// _zoneBaseInfo from that config's BaseID, so BaseID, SubDistricts, LocalizedName and most
    /// queries depend on this being set first.
    /// </summary>
    public ZoneMetaNode   MetaNodeNode
    {
        get => _metaNode;
        private set
        {
            _metaNode = value;
            if (_metaNode != null)
            {
                _zoneInstConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneInstConfigTable.Get(_metaNode.ZoneInstanceID);
                _zoneBaseInfo = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.Get(_zoneInstConfig.BaseID);
            }
        }
    }

    public bool RapidResponseMode { get; private set; } = false;
    public long RapidResponseModeExpireTime { get; private set; }
    public int Level                           => _level;
    /// <summary>
    /// Read from PlayerSystem on every access, unlike Level, which is cached in _level.
    /// </summary>
    public int Exp                             => GameSystemLocator.PlayerSystem.GetZoneExp(Id);
    
    public List<ZoneFunctionType> FunctionTypes => _functionTypes;

    public int MaxExp => _maxExp;

    public List<int> SubDistricts => _zoneInstConfig.SubdistrictList;
    
    public int OverFlowLitterCount { get; set; } = 0;
    public int VomitLitterCount { get; set; } = 0;

    public ZoneInstConfig ZoneInstConfig => _zoneInstConfig;
    
    public ZoneBaseInfoConfig ZoneBaseInfo => _zoneBaseInfo;

    public string LocalizedName => _zoneInstConfig.Name.Localize();

    public bool Available => _available;

    /// <summary>
    /// True as soon as one staff member reports it can enter the mode; false for a zone with no
    /// staff.
    /// </summary>
    public bool IsRapidResponseModeAvailable()
    {
        for (int i = 0; i < _staffs.Count; i++)
        {
            if (_staffs[i].CanEnterRapidResponseMode())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts a 30-second boost and persists its expiry through PlayerSystem so
    /// RecoverRapidResponseMode can resume it after a reload; does nothing while a boost is active,
    /// so the call in Upgrade does not extend a running one.
    /// </summary>
    public void StartupRapidResponseMode()
    {
        if (RapidResponseMode)
            return;
        
        StartRapidResponseMode(30);
        GameSystemLocator.PlayerSystem.SetRapidResponseModeExpireTime(Id, RapidResponseModeExpireTime);

        BIReporter.OnEvent_use_soda(this);
    }
    
    /// <summary>
    /// Ends the boost early: the timer is removed first and the timeout handler is then invoked
    /// directly, so it runs once instead of again when the timer fires.
    /// </summary>
    public void EndRapidResponseMode()
    {
        if (_rapidResponseModeTimerID == 0)
            return;
        ModuleLocator.Timer.RemoveTimer(_rapidResponseModeTimerID);
        OnRapidResponseModeTimeOut(null);
    }

    /// <summary>
    /// Returns 0 while inactive, otherwise the timer's remaining time.
    /// </summary>
    public float GetRapidResponseModeLeftTime()
    {
        if (!RapidResponseMode)
            return 0;
        return ModuleLocator.Timer.GetLeftTime(_rapidResponseModeTimerID);
    }
    
    /// <summary>
    /// Shared by the timer callback and EndRapidResponseMode: clears the timer id and the flag,
    /// then tells each staff member to leave the mode.
    /// </summary>
    private void OnRapidResponseModeTimeOut(System.Object[] args)
    {
        _rapidResponseModeTimerID = 0;
        RapidResponseMode = false;
        for (int i = 0; i < _staffs.Count; i++)
        {
            _staffs[i].ExitRapidResponseMode();
        }
    }

    /// <summary>
    /// Stores the absolute expiry in seconds, e.g. now 1000 plus 30 gives 1030, starts a timer of
    /// the same length and switches every current staff member into the mode.
    /// </summary>
    private void StartRapidResponseMode(int durationTime)
    {
        RapidResponseModeExpireTime = TimeUtil.GetCurrentTimestampInSeconds() + durationTime;
        _rapidResponseModeTimerID = ModuleLocator.Timer.AddTimer(OnRapidResponseModeTimeOut, durationTime, false, false);
        RapidResponseMode = true;
        for (int i = 0; i < _staffs.Count; i++)
        {
            _staffs[i].EnterRapidResponseMode();
        }
    }

    /// <summary>
    /// Resumes a persisted boost with the seconds still left, e.g. expiry 1030 read at 1020
    /// restarts it for 10 s; a remainder of 1 s or less, including an expiry already past, is
    /// dropped.
    /// </summary>
    private void RecoverRapidResponseMode()
    {
        int leftTimeInSeconds = (int)(RapidResponseModeExpireTime - TimeUtil.GetCurrentTimestampInSeconds());
        if (leftTimeInSeconds > 1)
        {
            StartRapidResponseMode(leftTimeInSeconds);
        }
    }

    #region Facility

    /// <summary>
    /// Built waiting chairs in registration order; GetCurrentPatientChair maps seat indices onto
    /// this list.
    /// </summary>
    private readonly List<Facility> _allWaitingChairs = new List<Facility>(2);

    private readonly List<CoffeeMachineFacility> _allCoffeeMachines = new List<CoffeeMachineFacility>(4);

    public void AddCoffeeMachine(CoffeeMachineFacility coffeeMachine)
    {
        _allCoffeeMachines.Add(coffeeMachine);
    }
    
    /// <summary>
    /// First machine in registration order whose coffee is ready, or null.
    /// </summary>
    public CoffeeMachineFacility GetAvailableCoffeeMachine()
    {
        for (int i = 0; i < _allCoffeeMachines.Count; i++)
        {
            if (_allCoffeeMachines[i].IsCoffeeReady)
                return _allCoffeeMachines[i];
        }
        return null;
    }

    /// <summary>
    /// Each overflow or vomit litter item costs one point from 100, clamped to 0–100; e.g. 30
    /// overflow plus 80 vomit gives -10, returned as 0.
    /// </summary>
    public int GetCleanliness()
    {
        return Mathf.Clamp(100 - OverFlowLitterCount - VomitLitterCount, 0, 100);
    }
    #endregion

    /// <summary>
    /// Binds the zone to its meta node and restores persisted state; the meta node is assigned
    /// first because every config lookup below goes through it.
    /// </summary>
    public void Init(ZoneMetaNode metaNode, Zone parentZone)
    {
        MetaNodeNode = metaNode;
        Id = _metaNode.ZoneInstanceID;
        SceneRoot = _metaNode.gameObject;
        ParentZone = parentZone;
        
        // One slot per rest point; left null when the node has none, and AssignChair returns
        // before reading it while no chair capacity is registered.
        if (metaNode.RestPoints.Count > 0)
            _chairStates = new Patient[metaNode.RestPoints.Count];
        
        _boxCollider = SceneRoot.GetComponent<BoxCollider>();
        // The marker stays hidden until CreateUnlockForeShowHUD shows it.
        BuildableMaker = SceneRoot.transform.Find("BuildableMarker")?.gameObject;
        BuildableMaker?.SetActive(false);

        // A stored level of 0 means the zone was never unlocked: it starts unavailable but reports
        // level 1, and only unlocked zones restore the rapid response expiry.
        _level = GameSystemLocator.PlayerSystem.GetZoneLevel(Id);
        if (_level == 0)
        {
            _available = false;
            _level = 1;
        }
        else
        {
            RapidResponseModeExpireTime = GameSystemLocator.PlayerSystem.GetRapidResponseModeExpireTime(Id);
            _available = true;
        }

        _functionTypes = GameSystemLocator.PlayerSystem.GetZoneFunctionTypes(Id);
        // Follows the level assignment because CalculateMaxExp reads Level.
        _maxExp = CalculateMaxExp();
        
        // Zones configured as already built skip ribbon cutting and unlock on first load.
        if (_zoneInstConfig.InitState == ZoneInitStateType.Built && !_available)
            OnRibbonCuttingComplete();

        // Only non-DT zones line actors up along waypoints.
        if (!_zoneBaseInfo.IsDTZone)
            BuildLineupWayPoint();
        // Root districts refresh patient spawning; every other zone gets a hover HUD instead.
        if (_zoneInstConfig.Rootdistrict)
        {
            GameSystemLocator.PatientSpawnSystem.UpdateSubDistrictStatus(this);
        }
        else  // 子区域才需要hover HUD
        {
            _zoneHoverHUD = new ZoneHoverHUD();
            CreateHoverHUD();
        }
    }
    
    /// <summary>
    /// Tears down staff and the building HUD, and returns the unlock foreshow HUD to MemoryPool.
    /// </summary>
    public void Destroy()
    {
        for (int i = 0; i < _staffs.Count; i++)
        {
            _staffs[i].Destroy();
        }
        
        if (_ZoneBuildingHUD != null)
        {
            _ZoneBuildingHUD.Destroy();
            _ZoneBuildingHUD = null;
        }

        if (_unlockForeShowHUD != null)
        {
            MemoryPool.Release(_unlockForeShowHUD);
        }
    }

    /// <summary>
    /// Orders zones by ascending Id, e.g. 3 before 7; equal Ids compare as 0.
    /// </summary>
    public int CompareTo(Zone other)
    {
        if (other.Id == Id)
            return 0;
        return Id < other.Id ? -1 : 1;
    }
    
    public void IgnoreClick()
    {
        _boxCollider.enabled = false;
    }
    
    public void EnableClick()
    {
        _boxCollider.enabled = true;
    }

    public  GameObject BuildableMaker;
    public  ZoneUnlockForeShowHUD      _unlockForeShowHUD;
    public  ZoneBuildingHUD            _ZoneBuildingHUD;

    /// <summary>
    /// Collider center plus its x and z sizes, returned as width and height.
    /// </summary>
    public (Vector3 center, float width, float height) GetHudProperity()
    {
        return (_boxCollider.center, _boxCollider.size.x, _boxCollider.size.z);
    }

    /// <summary>
    /// A click opens the speed-up view while building (only when the config allows acceleration),
    /// starts ribbon cutting when pending, opens the upgrade view once unlocked, and opens the
    /// build view in every other state.
    /// </summary>
    public void OnClick()
    {
        switch (_zoneState)
        {
            case ZoneState.E_Building:
                if (ZoneInstConfig.CanAccelerate)
                {
                    ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(this);
                }
                break;
            case ZoneState.E_PendingRibbonCutting:
                RibbonCuttingAsync().Forget();
                break;
            case ZoneState.E_Unlocked:
                ModuleLocator.UI.ShowUI<FacilityUpgradeView>(this);
                break;
            default:
                ModuleLocator.UI.ShowUI<BuildZoneView>(this);
                break;
        }
    }

    /// <summary>
    /// Shows the buildable marker and attaches a pooled foreshow HUD; SetZoneState calls this on
    /// entering E_Locked.
    /// </summary>
    public void CreateUnlockForeShowHUD()
    {
        BuildableMaker.SetActive(true);
        _unlockForeShowHUD = MemoryPool.Acquire<ZoneUnlockForeShowHUD>();
        _unlockForeShowHUD.Init(this);
    }

    /// <summary>
    /// The hover HUD is only toggled through SetHoverHUDActive, which ignores requests unless the
    /// zone is unlocked.
    /// </summary>
    private void CreateHoverHUD()
    {
        _zoneHoverHUD = new ZoneHoverHUD();
        _zoneHoverHUD.Init(this);
    }

    public void SetHoverHUDActive(bool bActive)
    {
        if (_zoneState != ZoneState.E_Unlocked)
            return;
        if (_zoneHoverHUD != null)
        {
            _zoneHoverHUD.SetActive(bActive);
        }
    }
    
    public void OpenBuildableState()
    {
        _boxCollider.enabled = true;
        if (MetaNodeNode.BuildPlusNode != null)
        {
            MetaNodeNode.BuildPlusNode.SetActive(true);
        }
    }

    public void CloseBuildableState()
    {
        _boxCollider.enabled = false;
        if (MetaNodeNode.BuildPlusNode != null)
        {
            MetaNodeNode.BuildPlusNode.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the marker and destroys the foreshow HUD; SetZoneState calls this when the zone
    /// becomes unlockable.
    /// </summary>
    public void DestroyHUD()
    {
        BuildableMaker?.SetActive(false);
        if (_unlockForeShowHUD != null)
        {
            _unlockForeShowHUD.Destroy();
            _unlockForeShowHUD = null;
        }
    }

    #endregion

    #region Query Part

    /// <summary>
    /// Checks the meta node's direct children rather than _childZones.
    /// </summary>
    public bool HasSubZone()
    {
        for (int i = 0; i < MetaNodeNode.Children.Count; i++)
        {
            if (MetaNodeNode.Children[i] is ZoneMetaNode)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any direct child of the meta node is a facility node;
    /// RefreshStaffAndFacilityWarningMsg does nothing for zones without one.
    /// </summary>
    public bool HasFacility()
    {
        for (int i = 0; i < MetaNodeNode.Children.Count; i++)
        {
            if (MetaNodeNode.Children[i] is FacilityMetaNode)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search by facility instance id, e.g. 1203 for facility 3 of zone 12 as Upgrade builds
    /// it.
    /// </summary>
    public Facility GetFacilityByID(int id)
    {
        for (int i = 0; i < _facilities.Count; i++)
        {
            if (_facilities[i].Id == id)
            {
                return _facilities[i];
            }
        }
        return null;
    }
    
    public Staff GetStaffByIndex(int index)
    {
        foreach (var item in _staffs)
        {
            if (item.Index == index)
            {
                return item;
            }
        }
        return null;
    }
    
    /// <summary>
    /// 判断是否解锁了
    /// </summary>
    /// <returns></returns>
    public bool IsUnlocked()
    {
        return GameSystemLocator.PlayerSystem.IsZoneUnlocked(Id);
    }

    /// <summary>
    /// 判断是否能解锁
    /// </summary>
    /// <returns></returns>
    public bool CanUnlock()
    {
        // 父区域解锁了才可以
        if (ParentZone != null && !ParentZone.IsUnlocked())
        {
            return false;
        }

        // Every listed condition must hold, and a condition type not in the switch is ignored, so
        // a zone with no conditions unlocks once its parent is unlocked.
        int hospitalLevel = GameSystemLocator.PlayerSystem.HospitalLevel;
        foreach (var unlockCondition in _zoneInstConfig.UnlockConditions)
        { 
            switch (unlockCondition.Condition)
            {
                case ZoneUnlockCheckType.HospitalLevel:
                {
                    // Requires at least GeValue, e.g. hospital level 4 against GeValue 5 fails.
                    if(hospitalLevel < unlockCondition.GeValue)
                        return false;
                    break;
                }
                case ZoneUnlockCheckType.RDLevel:
                {
                    if(hospitalLevel < unlockCondition.GeValue)
                        return false;
                    break;
                }
            }
        }

        return true;
    }

    public bool IsNeedBuildForeshow()
    {
        return _zoneInstConfig.NeedForeshow;
    }

    /// <summary>
    /// 判断是否在建造中
    /// </summary>
    /// <returns></returns>
    public bool IsInBuilding()
    {
        return GameSystemLocator.PlayerSystem.IsZoneInBuilding(Id);
    }

    public bool IsInPendingRibbonCutting()
    {
        return GameSystemLocator.PlayerSystem.IsZonePendingRibbonCutting(Id);
    }

    /// <summary>
    /// Price in gold for building this zone, from its consumption level and the current map's
    /// multipliers.
    /// </summary>
    public int GetBuildCost()
    {
        var consumeConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneUnlockConsumptionTable.Get(_zoneInstConfig.ConsumptionLevel);
        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        
        float multipleBase = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.PriceMultipleBase;
        // Dividing the two powers leaves Level raised to ZoneUnlockPriceMultiple, e.g. level 2
        // with multiple 1 and base 1.5 gives 2^2.5 / 2^1.5 = 2.
        float mapCostMultiple = UnityEngine.Mathf.Pow(consumeConfig.Level, mapConfig.ZoneUnlockPriceMultiple + multipleBase) / UnityEngine.Mathf.Pow(consumeConfig.Level, multipleBase);
        // Rounds to the nearest multiple of ConsumptionFix before the currency multiplier:
        // Consumption 1000, PriceExponent 1.2, map multiple 2 and fix 100 give 24 + 0.5, truncated
        // to 24, times 100 is 2400, then times CurrencyMultiplier.
        int cost = (int)((int)(consumeConfig.Consumption * mapConfig.PriceExponent * mapCostMultiple/ consumeConfig.ConsumptionFix + 0.5) * consumeConfig.ConsumptionFix * GameSystemUtils.CurrencyMultiplier);
        
        return cost;
    }

    /// <summary>
    /// 尝试解锁和解锁
    /// </summary>
    public bool TryToBuild()
    {
        // 正在建造中
        if (IsInBuilding())
            return false;

        // An already unlocked zone counts as success without any charge.
        if (IsUnlocked())
            return true;

        var playerSystem = GameSystemLocator.PlayerSystem;
        
        
        // 同时只能有一个类型的区域在修建中
        var buildingTasks = playerSystem.GetBuildingTask();
        // Refuses when any running build task belongs to a zone sharing this zone's BaseID.
        foreach (var buildingZonePair in buildingTasks)
        {
            var zoneInstConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneInstConfigTable.Get(buildingZonePair.Key);
            if (zoneInstConfig.BaseID == _zoneInstConfig.BaseID)
            {
                Log.Warning("同时只能有一个类型的区域在修建中");
                return false;
            }
        }
        
        var curFunds = playerSystem.GetItemCount((int)ItemID.Gold); // 获取当前地区的资金
        var needFunds = GetBuildCost(); // 需要花费的资金
        
        // 资源不足
        if (needFunds > curFunds)
        {
            return false;
        }

        if (MetaNodeNode.BuildPlusNode != null)
        {
            MetaNodeNode.BuildPlusNode.SetActive(false);
        }
        
        // Gold is removed before the task is recorded; the task stores the absolute end time, now
        // plus BuildTime seconds, which StartupBuildTask turns back into a countdown.
        playerSystem.RemoveItem((int)ItemID.Gold, needFunds); //兑换资金
        // 开始进入建造中
        buildingTasks.Add(Id, TimeUtil.GetCurrentTimestampInSeconds() + _zoneInstConfig.BuildTime);
        StartupBuildTask();
        // Assigned directly, so the node visibility that SetZoneState applies is not touched here.
        _zoneState = ZoneState.E_Building;

        GameSystemLocator.SaveDataSystem.SetDataDirty();
        
        BIReporter.OnEvent_zone_build(this, needFunds);

        // A guide HUD shown for this zone is released once building starts.
        if (this.ZoneGuideHUD != null)
        {
            MemoryPool.Release(this.ZoneGuideHUD);
            this.ZoneGuideHUD = null;
        }
        
        return true;
    }

    /// <summary>
    /// Finishes the build at once for diamonds priced by Formula from the remaining seconds; on a
    /// shortage it reports through OnNotEnoughItem and leaves the timer running.
    /// </summary>
    public bool TryBuildingCompleteImediate(int remainTime)
    {
        if (!_zoneInstConfig.CanAccelerate)
            return false;

        int cost = Formula.GetCostZoneBuildImmediatelyComplete(remainTime);
        if (!GameSystemLocator.PlayerSystem.HasEnoughItem((int)ItemID.Diamond, cost))
        {
            GameSystemUtils.OnNotEnoughItem((int)ItemID.Diamond, cost);
            return false;
        }

        // The timer is removed before completing, so OnBuildingComplete is not called again when
        // it would have fired.
        ModuleLocator.Timer.RemoveTimer(_buildingTimerID);
        GameSystemLocator.PlayerSystem.RemoveItem((int)ItemID.Diamond, cost);
        OnBuildingComplete(null);

        BIReporter.OnEvent_zone_build_speed_up(this, 2, cost);
        return true;
    }

    /// <summary>
    /// Completes the build immediately at no cost; ignored once the zone is available.
    /// </summary>
    public void BuildingCompleteForGuide()
    {
        if (_available)
            return;
        
        ModuleLocator.Timer.RemoveTimer(_buildingTimerID);
        OnBuildingComplete(null);
    }

    /// <summary>
    /// Starts or resumes the build countdown from the persisted end timestamp, so it serves both
    /// the fresh build in TryToBuild and a reload through SetZoneState.
    /// </summary>
    public void StartupBuildTask()
    {
        // Enabled before the early return, so repeated calls still leave the zone clickable.
        _boxCollider.enabled = true;
        // 已经启动的计时器
        if (_buildingTimerID != 0)
            return;

        BuildableMaker.SetActive(false);

        // Seconds left, e.g. end 5000 at now 4880 gives 120; a build that finished while away
        // completes at once without a HUD.
        long timeleft = GameSystemLocator.PlayerSystem.GetBuildingTaskEndTimestamp(Id) - TimeUtil.GetCurrentTimestampInSeconds();
        // 已经修建完成了
        if (timeleft < 0)
        {
            OnBuildingComplete(null);
            return;
        }

        _ZoneBuildingHUD = MemoryPool.Acquire<ZoneBuildingHUD>();
        _ZoneBuildingHUD.Init(this);

        // OnBuildingComplete is also the timer callback, hence its object[] parameter.
        _buildingTimerID = ModuleLocator.Timer.AddTimer(OnBuildingComplete, (float)timeleft, false, true);
    }

    /// <summary>
    /// Moves the zone from building to pending ribbon cutting in PlayerSystem, marks save data
    /// dirty and broadcasts OnZoneBuildComplete; _zoneState is not changed here.
    /// </summary>
    public void OnBuildingComplete(System.Object[] args)
    {
        GameSystemLocator.ZonePendingBuildSystem.RemovePendingBuildZone(this);
        GameSystemLocator.PlayerSystem.AddZoneToPendingRibbonCutting(Id);
        GameSystemLocator.SaveDataSystem.SetDataDirty();
        GameEvent.Send(ZoneEvent.OnZoneBuildComplete, Id);

        if (_ZoneBuildingHUD != null)
        {
            _ZoneBuildingHUD.Destroy();
            _ZoneBuildingHUD = null;
        }
    }

    /// <summary>
    /// Marks the zone available, persists the unlock and reloads its function types, then builds
    /// the starting facilities and grants player exp.
    /// </summary>
    private void OnRibbonCuttingComplete()
    {
        _available = true;

        if (_zoneInstConfig.Rootdistrict)
        {
            GameSystemLocator.PatientSpawnSystem.UpdateSubDistrictStatus(this);
        }
        
        GameSystemLocator.PlayerSystem.UnlockZoneAfterCutting(Id); // 保存状态为已解锁
        _functionTypes = GameSystemLocator.PlayerSystem.GetZoneFunctionTypes(Id);
        // Each DT node is notified before the starting facilities are built below.
        for (int i = 0; i < _dtNodes.Count; i++)
        {
            _dtNodes[i].OnZoneBuilt();
        }
        // Starting facilities are created only for zones without child zones and only while the
        // simulate world is InGame.
        bool bHasSubZone = _childZones.Count > 0;
        if (GameBase.Singleton<SimulateDirector>.Instance.WorldState == SimulateWorldState.InGame && !bHasSubZone)
        {
            foreach (var facility in _facilities)
            {
                // Only facilities configured with InitLevel 1 come prebuilt: each gets level 1, is
                // persisted, adds 1 zone exp, is spawned and passes through OnFacilityBuilt so
                // nodes and chair capacity update.
                if (facility.FacilityInstConfig.InitLevel == 1)
                {
                    facility.Level = 1;
                    GameSystemLocator.PlayerSystem.AddFacilityByInitLevel(facility.Id, facility.Level);
                    GameSystemLocator.PlayerSystem.AddExpToZone(Id, 1);
                    GameEvent.Send(FacilityEvent.OnFacilityBuilt, facility);
                    facility.SpawnToSimulateWorld().Forget();
                    OnFacilityBuilt(facility);
                }
            }   

            if (ParentAvailable())
            {
                RefreshStaffAndFacilityWarningMsg();
            }
        }

        // Player exp is granted only for zones the player built, not those configured as prebuilt.
        if (_zoneInstConfig.InitState != ZoneInitStateType.Built)
        {
            GameSystemLocator.PlayerSystem.AddExpAndTryLevelUp(1);
        }
        GameSystemLocator.SaveDataSystem.SetDataDirty();
    }
    #endregion

    #region Interactive Part

    /// <summary>
    /// 建筑升级
    /// </summary>
    public void Upgrade()
    {
        // PlayerSystem validates and performs the upgrade; a refusal leaves the zone unchanged.
        if (!GameSystemLocator.PlayerSystem.UpgradeZone(this))
        {
            return;
        }

        _level = GameSystemLocator.PlayerSystem.GetZoneLevel(Id);

        //升级时需要加JSZoneLevel表中第次升级添加的额外设施 
        ZoneLevelConfig levelConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneLevelConfigTable.Get(_zoneBaseInfo.Id, _level - 1);
        // The row for the level just left (new level − 1) lists free facilities; e.g. zone 12
        // reaching level 3 reads row 2, and a listed 4 becomes facility 1204.
        if (levelConfig != null)
        {
            foreach (int item in levelConfig.GiveFacilites)
            {
                int facilityInstID = this.Id * 100 + item;
                Facility facility = GetFacilityByID(facilityInstID);
                if (facility != null)
                {
                    facility.Level = 1;
                    GameSystemLocator.PlayerSystem.AddFacilityByInitLevel(facilityInstID, 1);
                    GameSystemLocator.PlayerSystem.AddExpToZone(Id, 1);
                    GameEvent.Send(FacilityEvent.OnFacilityBuilt, facility);
                    facility.SpawnToSimulateWorld().Forget();
                    OnFacilityBuilt(facility);    
                }
            }
        }

        // Function types and the DT nodes' upgrade hooks refresh only when PlayerSystem's function
        // count differs from the cached list.
        if (_functionTypes.Count != GameSystemLocator.PlayerSystem.GetZoneFunctionCount(Id))
        {
            _functionTypes = GameSystemLocator.PlayerSystem.GetZoneFunctionTypes(Id);

            for (int i = 0; i < _dtNodes.Count; ++i)
            {
                _dtNodes[i].OnZoneUpgrade();
            }
        }

        _maxExp = CalculateMaxExp();

        GameEvent.Send(ZoneEvent.OnZoneUpgrade,Id);

        GameSystemLocator.SaveDataSystem.SetDataDirty();

        _zoneHoverHUD?.RefreshZoneRank(_level);

        if (this.ZoneGuideHUD != null)
        {
            MemoryPool.Release(this.ZoneGuideHUD);
            this.ZoneGuideHUD = null;
        }
        
        // The held exception patient is readmitted once its function is no longer locked: added
        // back to the waiting line, rechecked, its warning removed and its descriptor released.
        if (_excptionPatientDesc != null && IsFunctionLocked(_excptionPatientDesc.PatientObj).bLocked == false)
        {
            PatientWaitingLine.Add(_excptionPatientDesc.PatientObj);
            ActorChecking(_excptionPatientDesc.PatientObj);
            GameSystemLocator.WarningMsgSystem.RemoveMsgByPatient(_excptionPatientDesc.PatientObj);
            MemoryPool.Release(_excptionPatientDesc);
            _excptionPatientDesc = null;
        }
        
        // Each successful upgrade also starts the 30-second boost unless one is already running.
        StartupRapidResponseMode();

        BIReporter.OnEvent_zone_upgrade(this);
    }

    /// <summary>
    /// At max when the map's cap is reached, e.g. cap 5 at level 5, or when the level table has no
    /// row for the current level.
    /// </summary>
    public bool IsMaxLevel()
    {
        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        
        // 地图等级限制最大等级
        if (mapConfig.ZoneUpgradeLimit <= _level)
            return true;

        // 配置表找不到相对应的等级配置
        var levelConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneLevelConfigTable.Get(_zoneBaseInfo.Id, Level);
        if (levelConfig == null)
            return true;
        return false;
    }
    
    /// <summary>
    /// Null when the base info has no cost entry for that staff type.
    /// </summary>
    public RecruitmentCostInfo GetRecruitmentCost(StaffType staffType)
    {
        for (int i = 0; i < _zoneBaseInfo.RecruitmentCostInfos.Count; i++)
        {
            if (_zoneBaseInfo.RecruitmentCostInfos[i].StaffType == staffType)
            {
                return _zoneBaseInfo.RecruitmentCostInfos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Spawns only recruited staff, concurrently, and completes when every spawn has finished.
    /// </summary>
    public async UniTask SpawnOwnedStaff()
    {
        List<UniTask> tasks = new List<UniTask>();
        foreach (var staff in _staffs)
        {
            if (staff.IsRecruited)
            {
                tasks.Add(staff.SpawnToSimulateWorld(null));
            }
        }

        await UniTask.WhenAll(tasks);
    }
    #endregion
    
    #region 逻辑设施与逻辑员工
    /// <summary>
    /// Organizes every DT and US node, then counts their distinct function types.
    /// </summary>
    public void Setup()
    {
        OrganizeServiceNode();
        CalculateDTFunctionTypeCount();
    }

    private void OrganizeServiceNode()
    {
        foreach (var item in _dtNodes)
        {
            item.Organize();
        }

        foreach (var item in _usNodes)
        {
            item.Organize();
        }
    }

    /// <summary>
    /// Offers the facility to DT nodes until one accepts it, while every US node sees it; then
    /// refreshes warnings and lets available nodes pull waiting patients. A waiting chair adds its
    /// ExtraParameter seats to chair capacity.
    /// </summary>
    public void OnFacilityBuilt(Facility facility)
    {
        foreach (var item in _dtNodes)
        {
            if (item.OnFacilityBuilt(facility))
                break;
        }
        foreach (var item in _usNodes)
        {
            item.OnFacilityBuilt(facility);
        }
        
        RefreshStaffAndFacilityWarningMsg();
        TryExecuteWhenDTNodeValidate();

        if (facility.FacilityBaseInfoConfig.FacilityType == FacilityType.WaitingChair)
        {
            _avaliableChairCount += facility.FacilityBaseInfoConfig.ExtraParameter;
            _allWaitingChairs.Add(facility);
        }
        
        // Same readmission of the exception patient as in Upgrade.
        if (_excptionPatientDesc != null && IsFunctionLocked(_excptionPatientDesc.PatientObj).bLocked == false)
        {
            PatientWaitingLine.Add(_excptionPatientDesc.PatientObj);
            ActorChecking(_excptionPatientDesc.PatientObj);
            GameSystemLocator.WarningMsgSystem.RemoveMsgByPatient(_excptionPatientDesc.PatientObj);
            MemoryPool.Release(_excptionPatientDesc);
            _excptionPatientDesc = null;
        }
    }

    public void OnFacilityUpgrade(Facility facility)
    {
        foreach (var item in _staffs)
        {
            item.OnFacilityUpgrade(facility);
        }
    }

    /// <summary>
    /// Tells each DT node about the recruit, refreshes warnings, dispatches waiters, and readmits
    /// the exception patient as in Upgrade.
    /// </summary>
    public void OnStaffRecruited(Staff staff)
    {
        foreach (var item in _dtNodes)
        {
            item.OnStaffRecruited(staff);
        }
        RefreshStaffAndFacilityWarningMsg();
        TryExecuteWhenDTNodeValidate();

        // When exactly one DT node is validated after this recruit, the dispatcher rebalances load
        // for the zone's first subdistrict and zone type.
        if (GetValidateDCount() == 1)
        {
            GameSystemLocator.HospitalDispatchSystem.DynamicBalanceZoneLoadCount((this.SubDistricts[0], _zoneBaseInfo.ZoneType));
        }

        // In a triage zone, the triage node that lists this staff member spawns a patient.
        if (ZoneBaseInfo.ZoneType == ZoneType.Triage)
        {
            for (int i = 0; i < DTNodes.Count; i++)
            {
                if (DTNodes[i].StaffList.Contains(staff))
                {
                    GameSystemLocator.PatientSpawnSystem.SpawnPatient(DTNodes[i] as TriageNode);
                    break;
                }
            }
        }
        
        if (_excptionPatientDesc != null)
        {
            if (IsFunctionLocked(_excptionPatientDesc.PatientObj).bLocked == false)
            {
                PatientWaitingLine.Add(_excptionPatientDesc.PatientObj);
                ActorChecking(_excptionPatientDesc.PatientObj);
                GameSystemLocator.WarningMsgSystem.RemoveMsgByPatient(_excptionPatientDesc.PatientObj);
                MemoryPool.Release(_excptionPatientDesc);
                _excptionPatientDesc = null;
            }
        }
    }
    
    public int GetRecruitedStaffCount()
    {
        int count = 0;
        foreach (var item in _staffs)
        {
            if (item.IsRecruited)
            {
                count += 1;
            }
        }
        return count;
    }
    
    /// <summary>
    /// 获取一个可以升级的设施
    /// </summary>
    /// <param name="funcType"></param>
    /// <returns></returns>
    public Facility GetAUpgradeableFacility(FacilityFunctionType funcType)
    {
        // Returns the first facility, in list order, that is spawned (FacilityGo set), matches the
        // function type, is below max level and is not upgrade-locked.
        foreach (var item in _facilities)
        {
            if (item.FacilityGo == null)
            {
                continue;
            }
            if (item.FacilityBaseInfoConfig.FunctionType != funcType)
            {
                continue;
            }
            if (item.IsMaxLevel())
            {
                continue;
            }
            if (item.IsUpgradeLocked())
            {
                continue;
            }
            return item;
        }
        return null;
    }
    
    /// <summary>
    /// 获取状态可用的DNode数量
    /// </summary>
    /// <returns></returns>
    public int GetValidateDCount()
    {
        int count = 0;
        for (int i = 0; i < _dtNodes.Count; ++i)
        {
            if (_dtNodes[i].bValidate == false)
            {
                continue;
            }
            count ++;
        }
        return count;
    }
    
    /// <summary>
    /// Based on whether any DT node exists, not on the IsDTZone config flag that Init and
    /// ActorChecking use.
    /// </summary>
    public bool IsDTZone()
    {
        return _dtNodes.Count > 0;
    }
    
    public int GetQueueingEnabledDCount()
    {
        int count = 0;
        for (int i = 0; i < _dtNodes.Count; ++i)
        {
            if (_dtNodes[i].QueueingEnabled() == false)
            {
                continue;
            }
            count ++;
        }
        return count;
    }

    public bool HasAnyDTNodeInBusy()
    {
        for (int i = 0; i < _dtNodes.Count; ++i)
        {
            if (_dtNodes[i].IsInBusy())
                return true;
        }

        return false;
    }
    
    /// <summary>
    /// 获取一个可以升级的Staff
    /// </summary>
    /// <returns></returns>
    public Staff GetAUpgradeableStaff()
    {
        // Skips staff that are unavailable or at max level; any other operate type counts as
        // upgradeable.
        foreach (var item in _staffs)
        {
            StaffOperateType operateType = item.GetOperateType();
            if (operateType == StaffOperateType.Unavailable ||
                operateType == StaffOperateType.MaxLevel)
            {
                continue;
            }
            return item;
        }
        return null;
    }
    
    /// <summary>
    /// 获取一个可以雇佣的Staff
    /// </summary>
    /// <returns></returns>
    public Staff GetARecruitableStaff()
    {
        foreach (var item in _staffs)
        {
            StaffOperateType operateType = item.GetOperateType();
            if (operateType != StaffOperateType.Hire)
            {
                continue;
            }
            return item;
        }
        return null;
    }
    
    /// <summary>
    /// 获取一个可以培训的Staff
    /// </summary>
    public Staff GetATrainableStaff() 
    {
        foreach (var item in _staffs)
        {
            if(item.GetOperateType() != StaffOperateType.Training)
                continue;
			
            return item;
        }
        return null;
    }

    /// <summary>
    /// Tests the facility against the first DT node, in list order, whose facilities are not all
    /// built; if every node is complete, buildIndex stays 0 and the first node is used. E.g. node 0
    /// complete and node 1 not means only node 1's facilities return true.
    /// </summary>
    public bool IsRecommendBuildFacility(Facility facility)
    {
        // 根据功能顺序，获取第一个没有建造完设施的DT节点。
        int buildIndex = 0;
        for (int i = 0; i < _dtNodes.Count; ++i)
        {
            if (_dtNodes[i].IsFacilityAllBuilt() == false)
            {
                buildIndex = i;
                break;
            }
        }
        
        for (int i = 0; i < _dtNodes.Count; i++)
        {
            var dtNode = _dtNodes[i];

            if (i != buildIndex)
                continue;

            // 该设施在推荐建造的DT里
            if (dtNode.DTMetaNode.Facilities.Contains(facility.MetaNode))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// First waiting chair in the facility list, whether built or not.
    /// </summary>
    public Facility GetAWaitingChair()
    {
        for (int i = 0; i < _facilities.Count; i++)
        {
            if (_facilities[i].FacilityBaseInfoConfig.FacilityType == FacilityType.WaitingChair)
            {
                return _facilities[i];    
            }
        }
        return null;
    }
    
    /// <summary>
    /// After the simulate world is built, registers built waiting chairs as seat capacity and, when
    /// the root zone is available, refreshes warnings and resumes a persisted rapid response.
    /// </summary>
    public void OnPostBuildSimulateWorld()
    {
        foreach (var item in _facilities)
        {
            bool isChair = item.FacilityBaseInfoConfig.FacilityType == FacilityType.WaitingChair;
            if (item.HasBuilt() && isChair)
            {
                _avaliableChairCount += item.FacilityBaseInfoConfig.ExtraParameter;
                _allWaitingChairs.Add(item);
            }
        }

        if (ParentAvailable())
        {
            RefreshStaffAndFacilityWarningMsg();
            RecoverRapidResponseMode();
        }
    }
    
    /// <summary>
    /// Integer average over built facilities of the Base function type, e.g. levels 3, 4 and 4 give
    /// 11 / 3 = 3; 0 when none qualify.
    /// </summary>
    public int GetAverageFacilityLevel()
    {
        int levelSum = 0;
        int facilityCount = 0;
        foreach (var item in _facilities)
        {
            if (!item.HasBuilt() || item.FacilityBaseInfoConfig.FunctionType != FacilityFunctionType.Base)
                continue;
            levelSum += item.Level;
            facilityCount += 1;
        }

        if (facilityCount == 0)
            return 0;

        return levelSum / facilityCount;
    }
    #endregion 逻辑设施与逻辑员工

    /// <summary>
    /// 根据类型获取节点
    /// </summary>
    /// <param name="functionType"></param>
    /// <returns></returns>
    public ServiceNode GetServiceNodeByFunctionType(ZoneFunctionType functionType)
    {
        // Null when the function type has no config; otherwise the first DT node of that type,
        // validated or not.
        var typeConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(functionType);
        if (typeConfig == null)
        {
            return null;
        }
        ServiceNode ret = null;
        if (typeConfig.CureIllnessList.Count != 0 || functionType == ZoneFunctionType.MedicalEquipmentType)
        {
            ret = GetFirstNodeByFunctionType(functionType);
        }
        else
        {
            ret = GetFirstNodeByFunctionType(functionType);
        }

        return ret;
    }



    /// <summary>
    /// At most one guide HUD exists at a time; TryToBuild and Upgrade release it.
    /// </summary>
    public ZoneGuideHUD ZoneGuideHUD;
    public void TryToShowGuideHUD(ZoneGuideType guideType)
    {
        if (this.ZoneGuideHUD != null)
            return;

        this.ZoneGuideHUD = MemoryPool.Acquire<ZoneGuideHUD>();
        this.ZoneGuideHUD.Init(this, guideType);
    }
    
    
    
    #region 科室排队状态

    /// <summary>
    /// Total seats across registered waiting chairs, each chair adding its ExtraParameter.
    /// </summary>
    private int                           _avaliableChairCount = 0;

    //有等候座位的索引代表座位，座位里存有等候中的病人，没有病人等候的椅子里为null
    public Patient[]          _chairStates;

    /// <summary>
    /// Waiters grouped by the function type they wait for, oldest first in each list;
    /// PendingDTPatientList holds the same descriptors in arrival order, and AddWaiter,
    /// GetPatientInWaitingQueue and RemovePatient update both.
    /// </summary>
    public readonly Dictionary<ZoneFunctionType,List<PendingDTPatientDescriptor>> PendingDTPatientDic = new Dictionary<ZoneFunctionType, List<PendingDTPatientDescriptor>>();
    
    public readonly List<PendingDTPatientDescriptor>          PendingDTPatientList    = new List<PendingDTPatientDescriptor>();
    /// <summary>
    /// Holds at most one patient who could not be served; a new exception makes the previous one
    /// leave the hospital.
    /// </summary>
    private PendingDTPatientDescriptor _excptionPatientDesc;
    /// <summary>
    /// Remembers that the queue-limit warning is up, so it is removed only once when the queue
    /// shrinks.
    /// </summary>
    private bool _bQueueLimitWarningTrigger = false;
	
    /// <summary>
    /// 设置区域的状态
    /// </summary>
    /// <param name="state"></param>
    public void SetZoneState(ZoneState state)
    {
        // Repeated states are ignored, so the scene toggles and HUD creation below run only on a
        // change.
        if (this._zoneState == state)
            return;

        bool decorateNodeVisible = false;
        bool environmentNodeVisible = false;
        bool ribbonCuttingVisible = false;

        switch (state)
        {
            // Hides the whole zone object and returns without recording the state, so a later
            // E_ParentLocked call runs this branch again.
            case ZoneState.E_ParentLocked:
                this._metaNode.gameObject.SetActive(false);
                return;
            // Locked zones ignore clicks and show the unlock foreshow HUD.
            case ZoneState.E_Locked:
                decorateNodeVisible = true;
                environmentNodeVisible = false;
                ribbonCuttingVisible = false;
                this.IgnoreClick();
                CreateUnlockForeShowHUD();
                break;
            // Becoming unlockable removes the foreshow HUD and, below, registers the zone with
            // ZonePendingBuildSystem.
            case ZoneState.E_CanUnlock:
                this.IgnoreClick();
                this.DestroyHUD();
                decorateNodeVisible = true;
                environmentNodeVisible = false;
                ribbonCuttingVisible = false;
                break;
            case ZoneState.E_Building:
                decorateNodeVisible = true;
                environmentNodeVisible = false;
                ribbonCuttingVisible = false;
                if (this.MetaNodeNode.BuildPlusNode != null)
                {
                    this.MetaNodeNode.BuildPlusNode.SetActive(false);
                }

                // Resumes or starts the countdown from the persisted end time.
                StartupBuildTask();
                
                // Equal states already returned at the top, so execution continues only when the
                // previous state was E_ParentLocked; from any other state the method returns here
                // without applying visibility or recording E_Building.
                if (_zoneState != ZoneState.E_Building && _zoneState != ZoneState.E_ParentLocked)
                    return;
                break;
            case ZoneState.E_PendingRibbonCutting:
                decorateNodeVisible = false;
                environmentNodeVisible = false;
                ribbonCuttingVisible = true;
                break;
            case ZoneState.E_Unlocked:
                decorateNodeVisible = false;
                environmentNodeVisible = true;
                ribbonCuttingVisible = false;

                // Root districts stay unclickable even once unlocked.
                if (ZoneInstConfig.Rootdistrict)
                {
                    IgnoreClick();
                }
                break;
        }

        // The build-plus node is always hidden here; OpenBuildableState shows it separately.
        SetZoneVisibleState(false, decorateNodeVisible, environmentNodeVisible, ribbonCuttingVisible);

        if (state == ZoneState.E_CanUnlock)
        {
            GameSystemLocator.ZonePendingBuildSystem.AddPendingBuildZone(this);
        }
        // Recorded last, so the E_Building branch above still sees the previous state.
        this._zoneState = state;
    }

    /// <summary>
    /// Each scene node is toggled only when the meta node has it.
    /// </summary>
    private void SetZoneVisibleState(bool buildPlusNodeVisible,bool decorateNodeVisible, bool environmentNodeVisible, bool ribbonCuttingVisible)
    {
        if (MetaNodeNode.BuildPlusNode != null)
        {
            MetaNodeNode.BuildPlusNode.gameObject.SetActive(buildPlusNodeVisible);
        }

        if (MetaNodeNode.DecorateNode != null)
        {
            MetaNodeNode.DecorateNode.gameObject.SetActive(decorateNodeVisible);
        }

        if (MetaNodeNode.EnvironmentNode != null)
        {
            MetaNodeNode.EnvironmentNode.gameObject.SetActive(environmentNodeVisible);
        }

        if (MetaNodeNode.RibbonCuttingNode != null)
        {
            MetaNodeNode.RibbonCuttingNode.gameObject.SetActive(ribbonCuttingVisible);
        }
    }

    /// <summary>
    /// Rebuilds this zone's warnings for its primary function type only, the first in
    /// _functionTypes. For the first DT node of that type, if not validated, it reports the first
    /// unbuilt facility, else the first unrecruited staff member. It also warns when the wait list
    /// exceeds QueueWarningLimit.
    /// </summary>
    private void RefreshStaffAndFacilityWarningMsg()
    {
        if (!HasFacility())
            return;
        
        //还没有建起来
        if (IsInBuilding())
            return;
        
        //还没有解锁
        if (!IsUnlocked())
            return;

        if (this._functionTypes.Count == 0)
        {
            return;
        }

        var primaryType = this._functionTypes[0];

        foreach (var item in _dtNodes)
        {
            if (item.FunctionType == primaryType)
            {
                // Existing messages are cleared only when a node of the primary type exists.
                GameSystemLocator.WarningMsgSystem.RemoveMsgByZone(this);

                if (!item.bValidate)
                {
                    foreach (var facilityMeta in item.DTMetaNode.Facilities)
                    {
                        Facility facility = GetFacilityByID(facilityMeta.FacilityInstanceID);
                        if (!facility.HasBuilt())
                        {
                            GameSystemLocator.WarningMsgSystem.AddMsg(WarningType.LackFacility, this, facility);
                            // One lack message per refresh; an unbuilt facility takes priority
                            // over unrecruited staff.
                            return;
                        }
                    }
                    
                    foreach (var staffMeta in item.DTMetaNode.Staffs)
                    {
                        Staff staff = GetStaffByIndex(staffMeta.Index);
                        if (!staff.IsRecruited)
                        {
                            GameSystemLocator.WarningMsgSystem.AddMsg(WarningType.LackStaff, this, staff);
                            return;
                        }
                    }
                }
                
                if(PendingDTPatientList.Count > _zoneBaseInfo.QueueWarningLimit)
                {
                    GameSystemLocator.WarningMsgSystem.AddMsg(WarningType.QueueMaxLimit, this, null);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Takes the level row's requirement for the meta node's size type and subtracts that size's
    /// reduction for each gameplay feature the map excludes; e.g. 500 with coffee (50) and clean
    /// (30) excluded gives 420.
    /// </summary>
    private int CalculateMaxExp()
    {
        var levelConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneLevelConfigTable.Get(this.ZoneBaseInfo.Id,this.Level);
        if (levelConfig == null)
        {
            // No row for the level means the cap cannot be reached.
            return int.MaxValue;
        }
        int rawMaxExp = levelConfig.Exp[(int)this._metaNode.SizeType];
        
        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        for (int i = 0; i < mapConfig.ExcludeFeatures.Count; i++)
        {
            switch (mapConfig.ExcludeFeatures[i])
            {
                case GameplayFeatureType.Coffee:
                    rawMaxExp -= levelConfig.CofeeFeatureReduce[(int)this._metaNode.SizeType];
                    break;
                case GameplayFeatureType.Clean:
                    rawMaxExp -= levelConfig.CleanFeatureReduce[(int)this._metaNode.SizeType];
                    break;
                case GameplayFeatureType.Aesthetics:
                    rawMaxExp -= levelConfig.AestheticsFeatureReduce[(int)this._metaNode.SizeType];
                    break;
            }
        }
        
        return rawMaxExp;
    }

    /// <summary>
    /// Walks up to the root zone and returns its availability; a child's own flag is not read, so
    /// an unavailable child under an available root returns true.
    /// </summary>
    private bool ParentAvailable()
    {
        if (ParentZone == null)
            return _available;
        return ParentZone.ParentAvailable();
    }
    
    /// <summary>
    /// Clicks are disabled for the whole sequence and re-enabled only after OnRibbonCuttingComplete
    /// has run.
    /// </summary>
    private async UniTaskVoid RibbonCuttingAsync()
    {
        IgnoreClick();
        GameSystemLocator.RewardAnimationSystem.AddItem(RewardType.E_Level, 1, BuildableMaker.transform.position, RewardSpaceType.E_World);

        if (MetaNodeNode.RibbonCuttingNode != null)
        {
            var animators = MetaNodeNode.RibbonCuttingNode.GetComponentsInChildren<Animator>();
            foreach (var a in animators)
            {
                // Every animator under the ribbon node plays its End state, and the node is hidden
                // after a fixed 1.45 s wait.
                a.Play("End");
            }

            await UniTask.WaitForSeconds(1.45f, true);
            MetaNodeNode.RibbonCuttingNode.SetActive(false);
        }
        
        BIReporter.OnEvent_zone_ribbon_cutting(this);
        
        MetaNodeNode.EnvironmentNode.gameObject.SetActive(true);
        OnRibbonCuttingComplete();
        EnableClick();
    }
    #endregion

    #region 科室进出

    private readonly List<DTNode> _dtNodes = new List<DTNode>();
    public List<DTNode> DTNodes => _dtNodes;

    public int DTFunctionTypeCount { get; private set; }

    /// <summary>
    /// Counts distinct types across DT and US nodes, e.g. DT types A, A, B and a US type C give 3.
    /// </summary>
    private void CalculateDTFunctionTypeCount()
    {
        HashSet<ZoneFunctionType> functionTypes = new HashSet<ZoneFunctionType>();
        foreach (var dtNode in _dtNodes)
        {
            functionTypes.Add(dtNode.FunctionType);
        }

        foreach (var usNode in _usNodes)
        {
            functionTypes.Add(usNode.FunctionType);
        }
        DTFunctionTypeCount = functionTypes.Count;
    }

    /// <summary>
    /// Expects a non-empty PatientWaitingLine; the first available DT node matching the head
    /// patient's function pulls the oldest pending waiter of that type through TryExecuteDT.
    /// </summary>
    public bool TryCallPatientForFirstPatient()
    {
        var firstPatient = PatientWaitingLine[0];
        foreach (var dtNode in _dtNodes)
        {
            if (dtNode.IsAvailable() && firstPatient.ActionFunction == dtNode.FunctionType)
            {
                return TryExecuteDT(dtNode);
            }
        }

        return false;
    }
    
    /// <summary>
    /// Only the first available DT node is tried; if nobody waits for its type the result is false
    /// without trying later nodes.
    /// </summary>
    public bool TryCallPatientForGroup()
    {
        foreach (var dtNode in _dtNodes)
        {
            if (dtNode.IsAvailable())
            {
                return TryExecuteDT(dtNode);
            }
        }

        return false;
    }

    /// <summary>
    /// Takes a waiter for the node's function type and runs the node on it with the world
    /// cancellation token; false when nobody waits.
    /// </summary>
    public bool TryExecuteDT(DTNode zoneDTNode)
    {
        Patient patient = GetPatientInWaitingQueue(zoneDTNode);
        if (patient == null)
            return false;

        zoneDTNode.Execute(patient, GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
        return true;
    }

    /// <summary>
    /// First DT node of the type that is validated, or null.
    /// </summary>
    private DTNode GetAnyValidatedNodeByFunctionType(ZoneFunctionType functionType)
    {
        foreach (var item in _dtNodes)
        {
            if (item.FunctionType != functionType)
                continue;
            if (item.bValidate == false)
                continue;
            return item;
        }
        return null;
    }
    private DTNode GetFirstNodeByFunctionType(ZoneFunctionType functionType)
    {
        foreach (var item in _dtNodes)
        {
            if (item.FunctionType != functionType)
                continue;
            return item;
        }
        return null;
    }
    #endregion

    #region 区域排队

    private readonly List<USNode> _usNodes = new List<USNode>();
    public List<USNode> USNodes => _usNodes;

    /// <summary>
    /// 主诉区填表的等待病人不受限制
    /// </summary>
    /// <returns></returns>
    public bool IsFull()
    {
        // Compares lined-up plus pending actors with the waypoint count, e.g. 6 waypoints with 4
        // in line and 2 pending is full.
        return _lineupActors.Count + PendingLineupActors.Count >= _lineUpWayPoints.Count;
    }

    /// <summary>
    /// Lays a point every 0.5 units along each pair of consecutive queue waypoints, starting at the
    /// segment start and excluding its end; a 2.3-unit segment yields 4 points at 0, 0.5, 1.0 and
    /// 1.5. Each point faces back toward the segment start, and index 0 is the head of the line.
    /// </summary>
    private void BuildLineupWayPoint()
    {
        for (int j = 0; j < _metaNode.QueueWayPoints.Count - 1; j++)
        {
            var start = _metaNode.QueueWayPoints[j];
            var end = _metaNode.QueueWayPoints[j + 1];
            var point = end.transform.position - start.transform.position;
            var count = (int)(point.magnitude / 0.5f);
            for (int i = 0; i < count; i++)
            {
                LineupWayPoint lineupWayPoint = new LineupWayPoint();
                lineupWayPoint.Pos = start.transform.position + point.normalized * i * 0.5f;
                lineupWayPoint.Dir = -point.normalized;
                _lineUpWayPoints.Add(lineupWayPoint);
            }
        }
    }

    /// <summary>
    /// Actors heading to the zone but not yet in line; IsFull counts them and USZoneChecking
    /// removes them on arrival.
    /// </summary>
    public List<Actor> PendingLineupActors = new List<Actor>();
    private readonly List<LineupWayPoint> _lineUpWayPoints = new List<LineupWayPoint>();
    private readonly List<Actor> _lineupActors = new List<Actor>();

    /// <summary>
    /// On arrival the actor leaves the pending list; in a locked zone it joins the line and a
    /// LackZone warning is raised, otherwise it enters a free US node or joins the line.
    /// </summary>
    private void USZoneChecking(Actor actor)
    {
        PendingLineupActors.Remove(actor);
        if (!IsUnlocked())
        {
            Log.Warning("需要的区域还没有解锁");
            GameSystemLocator.WarningMsgSystem.AddMsg(WarningType.LackZone, this, actor);
            AddToLineup(actor);
            return;
        }
        if (!TryToEnterZone(actor))
        {
            AddToLineup(actor);
        }
    }
    
    /// <summary>
    /// A pending actor is just dropped; a lined-up actor is removed and everyone behind it moves up
    /// one waypoint.
    /// </summary>
    private void USZoneRemovePatient(Actor actor)
    {
        if (PendingLineupActors.Remove(actor))
            return;

        // The index is taken before removal so the shift starts at the vacated slot.
        var index = _lineupActors.FindIndex(item => item.UID == actor.UID);
        if (!_lineupActors.Remove(actor))
            return;

        for (int i = index; i < _lineupActors.Count; i++)
        {
            var item = _lineupActors[i];
            var lineupWayPoint = _lineUpWayPoints[i];
            // Toilet waiters move through MoveToWayPoint with a facing; others only get a new
            // NavMesh destination.
            if (item.AIType == ActorAIType.WaitingAToilet)
            {
                _ = item.MoveToWayPoint(lineupWayPoint.Pos, lineupWayPoint.Dir);
            }
            else
            {
                item.NavMeshAgent.destination = lineupWayPoint.Pos;
            }
        }
    }

    /// <summary>
    /// Appends the actor and walks it to the waypoint for its new position; duplicates are logged
    /// and ignored. The line must not outgrow the waypoints, which IsFull reports.
    /// </summary>
    private void AddToLineup(Actor actor)
    {
        if (_lineupActors.Contains(actor))
        {
            Log.Warning("已经在排队中了");
            return;
        }
        
        _lineupActors.Add(actor);
        var lineupWayPoint = _lineUpWayPoints[_lineupActors.Count - 1];
        _ = actor.MoveToWayPoint(lineupWayPoint.Pos, lineupWayPoint.Dir);
    }
    
    /// <summary>
    /// The first available US node for the actor's function takes it; OnWillEnterZone runs before
    /// the node starts.
    /// </summary>
    private bool TryToEnterZone(Actor actor)
    {
        for (int i = 0; i < _usNodes.Count; i++)
        {
            var usNode = _usNodes[i];
            if (usNode.FunctionType == actor.ActionFunction && usNode.IsAvailable())
            {
                actor.OnWillEnterZone();
                usNode.Execute(actor, GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Pops the head of the line and moves the rest up one waypoint, as USZoneRemovePatient does;
    /// null on an empty line.
    /// </summary>
    public Actor GetActorInWaitingQueue()
    {
        if (_lineupActors.Count == 0)
            return null;

        var heading = _lineupActors[0];
        _lineupActors.RemoveAt(0);

        // 所有人往前排
        for (var i = 0; i < _lineupActors.Count; i++)
        {
            var item = _lineupActors[i];
            var lineupWayPoint = _lineUpWayPoints[i];
            if (item.AIType == ActorAIType.WaitingAToilet)
            {
                _ = item.MoveToWayPoint(lineupWayPoint.Pos, lineupWayPoint.Dir);
            }
            else
            {
                item.NavMeshAgent.destination = lineupWayPoint.Pos;
            }
        }

        return heading;
    }

    public USNode GetAvailableRestingUSNode()
    {
        return GetNextRestingUSNode(ZoneFunctionType.PlayGame);
    }

    /// <summary>
    /// Walks RestingOrder's priority list for curType and returns the first available US node; null
    /// when curType has no list or none is free. GetAvailableRestingUSNode starts from PlayGame.
    /// </summary>
    public USNode GetNextRestingUSNode(ZoneFunctionType curType)
    {
        if (RestingOrder.PriorityOrderDic.TryGetValue(curType, out var orderList))
        {
            foreach (var functionType in orderList)
            {
                var usNode = GetAvailableUSNodeByFunctionType(functionType);
                if (usNode != null)
                    return usNode;
            }
        }

        return null;
    }

    private USNode GetAvailableUSNodeByFunctionType(ZoneFunctionType functionType)
    {
        for (int i = 0; i < _usNodes.Count; i++)
        {
            var usNode = _usNodes[i];
            if (usNode.FunctionType == functionType && usNode.IsAvailable())
            {
                return usNode;
            }
        }

        return null;
    }
    
    private USNode GetAnyValidatedUSNodeByFunctionType(ZoneFunctionType functionType)
    {
        for (int i = 0; i < _usNodes.Count; i++)
        {
            var item = _usNodes[i];
            if (item.FunctionType != functionType)
                continue;
            if (item.bValidate == false)
                continue;
            return item;
        }
        return null;
    }
    private USNode GetFirstUSNodeByFunctionType(ZoneFunctionType functionType)
    {
        for (int i = 0; i < _usNodes.Count; i++)
        {
            var item = _usNodes[i];
            if (item.FunctionType != functionType)
                continue;
            return item;
        }
        return null;
    }
    #endregion

    public PendingDTPatientDescriptor ExceptionPatientDesc => _excptionPatientDesc;
    public Transform            GetCheckingPoint()         => _metaNode.WaitingCheckPoint;
    /// <summary>
    /// Waiting patients plus one when any DT node is busy, however many are; e.g. 5 waiting and two
    /// busy nodes give 6.
    /// </summary>
    public int                  GetTotalPatientsInZone()         => PatientWaitingLine.Count + (HasAnyDTNodeInBusy() ? 1 : 0);


    #region 动态负载

    /// <summary>
    /// Removes the patient from all waiting lists and frees its chair without offering the seat to
    /// another waiter.
    /// </summary>
    public void RemovePatientBecauseDynamicBalance(Patient patient)
    {
        RemovePatient(patient);

        if (patient.AIType == ActorAIType.WaitingInChair)
        {
            for (int i = 0; i < _chairStates.Length; ++i)
            {
                if (_chairStates[i] == patient)
                {
                    _chairStates[i] = null;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Appends the patient to the waiting line and lets it re-run checking against this zone.
    /// </summary>
    public void AddPatientBecauseDynamicBalance(Patient patient)
    {

        PatientWaitingLine.Add(patient);
        patient.RecheckingByDynamicBalance(this);
    }

    #endregion

    /// <summary>
    /// Patients waiting in this zone; they leave it when they enter a node or become the exception
    /// patient.
    /// </summary>
    public List<Patient> PatientWaitingLine = new List<Patient>();

    /// <summary>
    /// Routes by the IsDTZone config flag.
    /// </summary>
    public void OnPatientLeave(Patient patient)
    {
        if (_zoneBaseInfo.IsDTZone)
        {
            DTZoneRemovePatient(patient);
        }
        else
        {
            USZoneRemovePatient(patient);
        }
    }

    /// <summary>
    /// Non-DT zones accept any Actor; DT zones treat it as a Patient.
    /// </summary>
    public void ActorChecking(Actor patient)
    {
        if (_zoneBaseInfo.IsDTZone)
        {
            DTZoneChecking(patient as Patient);
        }
        else
        {
            USZoneChecking(patient);
        }
    }

    /// <summary>
    /// Decides in order: a locked zone or a locked function makes the patient the exception; no
    /// validated node queues it under the needed type; an existing queue for its function puts it
    /// behind those waiters; otherwise it tries a free node and queues on failure.
    /// </summary>
    private void DTZoneChecking(Patient patient)
    {
        if (!IsUnlocked())
        {
            OnExceptionPatientComing(patient, WarningType.LackZone);
            return;
        }

        var (locked, functionType) = IsFunctionLocked(patient);
        if (locked)
        {
            OnExceptionPatientComing(patient, WarningType.LackFunction, functionType);
            return;
        }

        // 正常流程
        var (validate, needMetaNodeType) = IsDtNodeValidate(patient);
        if (!validate)
        {
            // 如果所需DT节点不可用，加入等待队列
            var descriptor = PendingDTPatientDescriptor.PickFromPool();
            descriptor.PatientObj = patient;
            descriptor.FunctionType = needMetaNodeType;
            AddWaiter(descriptor);
            return;
        }
        
        // 已有人在等待该功能
        if (PendingDTPatientDic.TryGetValue(patient.ActionFunction, out var waiterList))
        {
            if (waiterList.Count != 0)
            {
                var descriptor = PendingDTPatientDescriptor.PickFromPool();
                descriptor.PatientObj = patient;
                descriptor.FunctionType = patient.ActionFunction;
                AddWaiter(descriptor);
                return;
            }
        }

        // 进入DT方案
        if (!TryToEnterZone(patient))
        {
            var descriptor = PendingDTPatientDescriptor.PickFromPool();
            descriptor.PatientObj = patient;
            descriptor.FunctionType = patient.ActionFunction;
            AddWaiter(descriptor);
            return;
        }

        // Only a patient that entered a node leaves the waiting line here; queued patients stay
        // until GetPatientInWaitingQueue takes them.
        PatientWaitingLine.Remove(patient);
    }

    /// <summary>
    /// 策划 ：功能类型未解锁
    /// </summary>
    public (bool bLocked,ZoneFunctionType functionType) IsFunctionLocked(Patient patient)
    {
        // A physical exam is locked when any exam method's dependency lacks a validated DT node,
        // and that dependency is returned; tests and treatments check the patient's own function;
        // other procedures are never locked.
        switch (patient.CurrentDTProcedure)
        {
            case DTProcedure.PhysicalExam:
            {
                foreach (var dtConfig in patient.Illness.Config.PhysicalExamMethod)
                {
                    DTNode node = GetValidateDTNodeByType(dtConfig.DependencyFunction);
                    if (node == null || node.bValidate == false)
                    {
                        return (true, dtConfig.DependencyFunction);
                    }        
                }
                
                break;
            }
            case DTProcedure.MedicalTest:
            case DTProcedure.MedicalTreatment:
            {
                var node = GetValidateDTNodeByType(patient.ActionFunction);
                if (node == null || node.bValidate == false)
                {
                    return (true, patient.ActionFunction);
                }
                break;
            }
        }
        return (false, patient.ActionFunction);
    }

    /// <summary>
    /// 策划 ：功能类型受限制
    /// </summary>
    private (bool validate, ZoneFunctionType functionType) IsDtNodeValidate(Patient patient)
    {
        // Registration always passes with Triage as the type; tests and treatments pass when a
        // validated node of the patient's function exists; an unhandled procedure fails with None.
        var procedure = patient.CurrentDTProcedure;
        switch (procedure)
        {
            case DTProcedure.Registration:
            {
                return (true, ZoneFunctionType.Triage);
            }
            case DTProcedure.PhysicalExam:
            {
                foreach (var dtConfig in patient.Illness.Config.PhysicalExamMethod)
                {
                    if (!HasAnyDTNodeValidateByType(patient.ActionFunction))
                    {
                        return (false, dtConfig.DependencyFunction);
                    }
                }

                return (true, patient.ActionFunction);
            }
            case DTProcedure.MedicalTest:
            {
                return (HasAnyDTNodeValidateByType(patient.ActionFunction), patient.ActionFunction);
            }
            case DTProcedure.MedicalTreatment:
            {
                return (HasAnyDTNodeValidateByType(patient.ActionFunction), patient.ActionFunction);
            }
        }
        return (false, ZoneFunctionType.None);
    }
    
    /// <summary>
    /// The first available DT node for the patient's function takes it; OnWillEnterZone runs before
    /// the node starts.
    /// </summary>
    private bool TryToEnterZone(Patient patient)
    {
        for (int i = 0; i < _dtNodes.Count; i++)
        {
            var node = _dtNodes[i];
            if (node.FunctionType == patient.ActionFunction && node.IsAvailable())
            {
                patient.OnWillEnterZone();
                node.Execute(patient, GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
                return true;
            }
        }

        return false;
    }
    
    public DTNode GetValidateDTNodeByType(ZoneFunctionType zoneFunctionType)
    {
        for (int i = 0; i < _dtNodes.Count; i++)
        {
            var node = _dtNodes[i];
            if (node.FunctionType == zoneFunctionType && node.bValidate)
            {
                return node;
            }

        }

        return null;
    }
    
    private bool HasAnyDTNodeValidateByType(ZoneFunctionType zoneFunctionType)
    {
        for (int i = 0; i < _dtNodes.Count; i++)
        {
            var item = _dtNodes[i];
            if (item.FunctionType == zoneFunctionType && item.bValidate)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Files the descriptor in its type's list, creating the list on first use, and in the
    /// arrival-ordered list, then tries to seat a walking waiter.
    /// </summary>
    private void AddWaiter(PendingDTPatientDescriptor waiter)
    {
        if (!PendingDTPatientDic.TryGetValue(waiter.FunctionType, out var typeList))
        {
            typeList = new List<PendingDTPatientDescriptor>();
            PendingDTPatientDic.Add(waiter.FunctionType, typeList);
        }
        typeList.Add(waiter);
        PendingDTPatientList.Add(waiter);
        
        // 没有分配到椅子时，开始排队表现
        if (!AssignChair())
        {
            // When no seat was handed out, this waiter starts its queue animation; true from
            // AssignChair means some walking waiter was seated, not necessarily this one.
            waiter.PatientObj.StartQueuePerformance().Forget();
        }

        // 所有DNode不可用
        if (!_dtNodes[0].bValidate)
            return;
        
        // The warning goes up while the queue exceeds QueueWarningLimit, e.g. 11 waiters against
        // 10, and comes down when a later waiter finds it at or below the limit. The check above
        // reads _dtNodes[0], so at least one DT node must exist.
        if(PendingDTPatientList.Count > _zoneBaseInfo.QueueWarningLimit)
        {
            _bQueueLimitWarningTrigger = true;
            GameSystemLocator.WarningMsgSystem.AddMsg(WarningType.QueueMaxLimit, this, null);
        }
        else if (_bQueueLimitWarningTrigger)
        {
            _bQueueLimitWarningTrigger = false;
            GameSystemLocator.WarningMsgSystem.RemoveMsg(WarningType.QueueMaxLimit, this);
        }
    }
    
    /// <summary>
    /// Picks a random waiting-area box and a uniform point within its x/z size, in the box's local
    /// space at height 0, converted to world space; logs an error and falls back to the check point
    /// when no area is configured.
    /// </summary>
    public Vector3 GetRandomWaitingPosition()
    {
        if (_metaNode.WaitingAreaCollider.Count == 0)
        {
            Log.Error($"{Id}:没有配置等待区域");
            return _metaNode.WaitingCheckPoint.position;
        }
        int index = Utility.Random.GetRandom(0, _metaNode.WaitingAreaCollider.Count);
        var areaCollider = _metaNode.WaitingAreaCollider[index];
        var randomArea = areaCollider.size;
        float x = UnityEngine.Random.Range(-randomArea.x / 2,randomArea.x / 2);
        float z = UnityEngine.Random.Range(-randomArea.z / 2,randomArea.z / 2);
        Transform colliderTf = areaCollider.transform;
        Vector3 localPos = new Vector3(x, 0, z);
        return colliderTf.TransformPoint(localPos);
    }
    
    /// <summary>
    /// DT节点可用时依次执行
    /// </summary>
    public void TryExecuteWhenDTNodeValidate()
    {
        // Every available DT node pulls the next waiter of its type, then every available US node
        // pulls the head of the line.
        for (int i = 0; i < _dtNodes.Count; ++i)
        {
            var node = _dtNodes[i];
            if (node.IsAvailable())
            {
                Patient patient = GetPatientInWaitingQueue(node);
                if (patient != null)
                {
                    node.Execute(patient, GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
                }
            }
        }

        for (int i = 0; i < _usNodes.Count; ++i)
        {
            var node = _usNodes[i];
            if (node.IsAvailable())
            {
                var first = GetActorInWaitingQueue();
                if (first != null)
                {
                    node.Execute(first, GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token).Forget();
                }
            }
        }
    }

    /// <summary>
    /// Takes the oldest waiter of the node's type out of both pending structures and the waiting
    /// line, frees and reassigns its chair and calls OnWillEnterZone; the patient is read before
    /// the descriptor returns to the pool. Null when nobody waits for that type.
    /// </summary>
    public Patient GetPatientInWaitingQueue(DTNode dtNode)
    {
        if (PendingDTPatientDic.TryGetValue(dtNode.FunctionType, out var list))
        {
            if (list.Count != 0)
            {
                var descriptor = list[0];
                list.RemoveAt(0);
                PendingDTPatientList.Remove(descriptor);

                var patient = descriptor.PatientObj;

                PatientWaitingLine.Remove(patient);
                
                if (patient.AIType == ActorAIType.WaitingInChair)
                {
                    ReassignChair(patient);
                }
                
                patient.OnWillEnterZone();
                descriptor.Release();

                // Removes the queue-limit warning once the queue is back at or below the limit.
                if (_bQueueLimitWarningTrigger && PendingDTPatientList.Count <= _zoneBaseInfo.QueueWarningLimit)
                {
                    _bQueueLimitWarningTrigger = false;
                    GameSystemLocator.WarningMsgSystem.RemoveMsg(WarningType.QueueMaxLimit, this);
                }

                return patient;
            }
        }

        return null;
    }

    //获取病人要去的椅子
    private Facility GetCurrentPatientChair(int chairIndex)
    {
        if (_allWaitingChairs.Count == 0)
        {
            Log.Fatal("Holy Shit, The Patient is assigned a null chair");
            return null;
        }

        // A seat index maps to a chair by dividing by the first chair's capacity, e.g. capacity 3
        // puts seats 3–5 on chair 1; this relies on all chairs sharing that capacity and on
        // registration order.
        int singleChairCapacity = _allWaitingChairs[0].FacilityBaseInfoConfig.ExtraParameter;
        int chairLevelIndex = chairIndex / singleChairCapacity;
        
        return _allWaitingChairs[chairLevelIndex];
    }
    
    /// <summary>
    /// 椅子分配系统
    /// </summary>
    /// <returns></returns>
    private bool AssignChair()
    {
        // Finds the lowest free seat within the registered capacity, then seats the first pending
        // patient still walking; false when there is no capacity, no free seat or no walking
        // waiter. Seat indices also index MetaNodeNode.RestPoints.
        if (_avaliableChairCount == 0)
            return false;

        int occupiedCount = 0;
        int freeChairIndex = -1;
        
        for (int i = 0; i < _avaliableChairCount; i++)
        {
            if (_chairStates[i] != null)
            {
                occupiedCount++;
            }
            else
            {
                freeChairIndex = i;
                break;
            }
        }

        // Reached true only when the scan found every seat taken, as it stops at the first free
        // one.
        if (occupiedCount >= _avaliableChairCount)
        {
            return false;
        }
        
        // 把等候区里在边边上走的病人放在椅子上
        for (int i = 0; i < PendingDTPatientList.Count; i++)
        {
            var descriptor = PendingDTPatientList[i];
            if (descriptor.PatientObj.AIType == ActorAIType.WaitingInWalking)
            {
                _chairStates[freeChairIndex] = descriptor.PatientObj;
                descriptor.PatientObj.GotoTakeChair(GetCurrentPatientChair(freeChairIndex), MetaNodeNode.RestPoints[freeChairIndex]).Forget();
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Frees the patient's seat and gives that seat to the first walking waiter in arrival order; a
    /// patient without a seat changes nothing.
    /// </summary>
    private void ReassignChair(Patient patient)
    {
        int index = -1;
        for (int i = 0; i < _avaliableChairCount; i++)
        {
            if (_chairStates[i] == patient)
            {
                _chairStates[i] = null;
                index = i;
                break;
            }
        }

        if (index == -1)
            return;

        // 排队的人进入椅子
        for (int i = 0; i < PendingDTPatientList.Count; i++)
        {
            var descriptor = PendingDTPatientList[i];
            if (descriptor.PatientObj.AIType == ActorAIType.WaitingInWalking)
            {
                _chairStates[index] = descriptor.PatientObj;
                descriptor.PatientObj.GotoTakeChair(GetCurrentPatientChair(index), MetaNodeNode.RestPoints[index]).Forget();
                return;
            }
        }
    }

    /// <summary>
    /// 移除指定病人
    /// </summary>
    /// <param name="patient"></param>
    private void RemovePatient(Patient patient)
    {
        // Returns early for patients not in the waiting line, leaving pending entries as they are.
        if (!PatientWaitingLine.Remove(patient))
            return;
        
        // 更新PendingDTPatientList
        var index = PendingDTPatientList.FindIndex(item => item.PatientObj == patient);
        // The descriptor's FunctionType picks the per-type list to clean, because DTZoneChecking
        // may file a waiter under a needed dependency type instead of its own function;
        // ActionFunction is the fallback.
        var pendingFunctionType = patient.ActionFunction;
        if (index != -1)
        {
            pendingFunctionType = PendingDTPatientList[index].FunctionType;
            PendingDTPatientList.RemoveAt(index);
        }
        
        // 更新PendingDTPatientDic
        PendingDTPatientDic.TryGetValue(pendingFunctionType, out var list);
        if (list != null)
        {
            index = list.FindIndex(item => item.PatientObj == patient);
            if (index != -1)
            {
                list.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// A leaving exception patient also clears the exception slot; a seated one passes its chair to
    /// the next walking waiter.
    /// </summary>
    private void DTZoneRemovePatient(Patient patient)
    {
        if (_excptionPatientDesc?.PatientObj?.UID == patient.UID)
        {
            _excptionPatientDesc.Release();
            _excptionPatientDesc = null;
        }
        
        RemovePatient(patient);

        if (patient.AIType == ActorAIType.WaitingInChair)
        {
            ReassignChair(patient);
        }
    }
    
    /// <summary>
    /// With the Clean feature unlocked, cleanliness at or above the patient's maximum requirement
    /// may show the clean bubble when a GetRandom(0, 10000) roll falls below
    /// LitterAffectMoodThreshold. Cleanliness below the minimum, e.g. 40 against 50, shows the
    /// dirty bubble and lowers mood by LitterAffectMood with a state bar popup. Otherwise the plain
    /// check-in bubble shows.
    /// </summary>
    private void ShowCheckingDialogBubble(Patient patient)
    {
        var dialogBubbleSystem = GameSystemLocator.DialogBubbleSystem;
        DialogBubbleTriggerType bubbleTriggerType = DialogBubbleTriggerType.Checkin;
        bool featureUnlocked = GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.Clean);
        if (featureUnlocked)
        {
            int cleanliness = GetCleanliness();
            int max = patient.MaxCleanlinessReq;
            int min = patient.MinCleanlinessReq;
            
            if (max <= cleanliness && Utility.Random.GetRandom(0, 10000) < GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.LitterAffectMoodThreshold)
            {
                bubbleTriggerType = DialogBubbleTriggerType.CleanCheckin;
            }
            else if (min > cleanliness)
            {
                bubbleTriggerType = DialogBubbleTriggerType.DirtyCheckin;

                int oldMood = patient.Mood;
                patient.Mood -= patient.LitterAffectMood;
                GameSystemLocator.StateBarSystem.PopupStateBar(patient, StateBarUsage.Mood, oldMood, -patient.LitterAffectMood);
            }
        }
        dialogBubbleSystem.ShowDialogBubble(bubbleTriggerType, patient, this);
    }
    
    /// <summary>
    /// Makes the patient the single exception: any previous exception patient leaves in rage, the
    /// new one leaves the waiting line, and a warning carrying the locked type is posted. Upgrade,
    /// OnFacilityBuilt and OnStaffRecruited readmit it once its function unlocks.
    /// </summary>
    private void OnExceptionPatientComing(Patient patient, WarningType warningType, ZoneFunctionType functionType = ZoneFunctionType.None)
    {
        if (_excptionPatientDesc != null)
        {
            _excptionPatientDesc.PatientObj.LeaveHospital(LeaveReason.Rage).Forget();
        }
        var descriptor = PendingDTPatientDescriptor.PickFromPool();
        descriptor.PatientObj = patient;
        descriptor.WarningType = warningType;
        // The descriptor keeps the patient's own function, while the warning gets the locked type
        // passed in.
        descriptor.FunctionType = patient.ActionFunction;

        _excptionPatientDesc = descriptor;
        
        PatientWaitingLine.Remove(patient);
        
        GameSystemLocator.WarningMsgSystem.AddMsg(patient, warningType, this, functionType);
    }
}
