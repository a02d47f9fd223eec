/*
 * Models one hospital staff member bound to a zone slot. It loads save data and config into names,
 * skills and attribute dictionaries, computes training, promotion and hiring costs, and drives the
 * staff's runtime behaviour. The constructor registers with the toilet dispatch system and reloads
 * or grants save data; SpawnToSimulateWorld then loads the model and calls
 * PostProcessAfterSpawned. Skills feed attributes through SetAttributeBySkill, and those values
 * are read back as basis-point modifiers on stamina cost and recovery. After each task,
 * PostProcessAfterDTFinished picks the next activity: coffee, then toilet, then rest or stroll
 * when stamina is exhausted. The async routines walk the staff back to its seat and set it Idle.
 */
using GameConfig;
using YooAsset;

using AlkaidEngine;
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine.AI;
using Random = AlkaidEngine.Utility.Random;

public class Staff : Actor
{
    public int Index { get; set; }
    public Zone Owner { get; set; }
    public List<Skill> Skills => _skills;
    private List<Skill> _skills = new List<Skill>();

    public override string FullName => _fullName;
    private string _fullName = string.Empty;

    public string FirstName => _firstName;
    private string _firstName = string.Empty;

    public string PortraitIcon => _actorAppearanceConfig.Icon;
    public string QuadIcon => _actorAppearanceConfig.QuadIcon;

    /// <summary>
    /// These read 0 when no save data is loaded, which is how an unhired slot reports its values;
    /// Rank then casts that 0 to the enum.
    /// </summary>
    public int TrainingID => _staffData?.TrainingID ?? 0;
    public int TrainingTimes => _staffData?.TrainingTimes ?? 0;
    public int Level => _staffData?.Level ?? 0;
    public int Exp => _staffData?.Exp ?? 0;
    public GameConfig.RankType Rank => (GameConfig.RankType)(_staffData?.RankType ?? 0);
    public int Stamina { get; set; }
    public int StaminaMax { get; private set; }

    public GameObject _rapidResponseModeEffect;
    /// <summary>
    /// True only between a successful EnterRapidResponseMode and ExitRapidResponseMode; while it is
    /// set, TryToGoToToilet and PostProcessAfterDTFinished do nothing.
    /// </summary>
    private bool _bRapidResponseMode;
    public bool PendingDrinkCoffee => _pendingDrinkCoffee;
    /// <summary>
    /// Set by SetPendingDrinkCoffeeState and cleared only at the end of AI_DrinkingCoffee;
    /// PostProcessAfterDTFinished checks it before the toilet and stamina cases.
    /// </summary>
    private bool _pendingDrinkCoffee = false;
    private CoffeeMachineFacility _pendingInteractCoffeeMachine;
    
    /// <summary>
    /// Skill bonuses keyed by sub-attribute: department-expert skills by illness proficiency and
    /// process-expert skills by process type. GetTotalTimeAttribute adds both to the plain
    /// attribute value.
    /// </summary>
    private Dictionary<GameConfig.IllnessProficiencyType, float> _zoneExpertAttributeDic = new ();
    private Dictionary<GameConfig.ProcessType, float> _processExpertAttributeDic = new();
    /// <summary>
    /// Plain attribute values from the training config and from skills; a later write for the same
    /// type replaces the earlier one.
    /// </summary>
    private Dictionary<GameConfig.AttributeType, float> _attributeDic = new ();
    /// <summary>
    /// Keeps the skill behind an attribute so the skill object itself can be fetched; only
    /// CompassionateDoctor is ever stored here.
    /// </summary>
    private Dictionary<GameConfig.AttributeType, Skill> _attributeSkillDic = new ();

    private StaffData _staffData;
    private GameConfig.StaffAppearanceConfig _actorAppearanceConfig;
    protected StaffMonoBridge _staffMonoBridge;
    public GameConfig.StaffTrainingInfoConfig TrainingConfig;
    
    public override void OnWillEnterZone() {}

    public StaffMetaNode MetaNode;
    public List<int> DependFacilityList; // 依赖设施列表
    public GameConfig.StaffType StaffType = GameConfig.StaffType.TriageNurse;

    /// <summary>
    /// Delay in milliseconds before SetStaffToiletNeedValueAsyn raises the toilet need; it is drawn
    /// once per staff in the constructor, so delays vary between staff.
    /// </summary>
    private int _intervalTime;
    public Staff(Zone owner, StaffMetaNode staffNode)
    {
        UID = ActorIDGenerator.MakeStaffID();
        Owner = owner;
        // The interaction zone starts as the owner zone, which CanEnterRapidResponseMode compares
        // against.
        _currentInteractZone = owner;
        Index = staffNode.Index;
        StaffType = staffNode.StaffType;
        
        BornTransform = staffNode.transform;
        MetaNode = staffNode;
        AIType = ActorAIType.Idle;
        
        // The first sub-district of the owning zone is the one used for toilet and lounge lookups.
        _subdistrict = owner.SubDistricts[0];
        _intervalTime = Random.GetRandom(0, GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.StaffGoToToiletIntervalTime);
        
        // Only instance IDs are kept, and GetOperateType resolves them through Owner each time it
        // runs.
        DependFacilityList = new(staffNode.DependFacilityNodes.Count);
        for (int i = 0; i < staffNode.DependFacilityNodes.Count; ++i)
        {
            DependFacilityList.Add(staffNode.DependFacilityNodes[i].FacilityInstanceID);
        }
        
        var trainingID = Owner.GetRecruitmentCost(StaffType).TraningID;
        // Registers with the toilet dispatch system under the training ID from the zone's
        // recruitment entry for this staff type.
        GameSystemLocator.StaffToiletDispatchSystem.AddStaff(trainingID, this);

        // 公共区域所有依赖项目已经建成后决定的2种命运
        // 1、如果该职员已经解锁, 就重载职员的存储资料
        // 2、如果该职员未解锁, 就需要赠送一名该职员(临界点), 并重载职员的存储资料
        if (!ReloadStaffSaveData())
        {
            // The grant path calls ReloadStaffSaveData a second time. The first call returned
            // before touching _skills, so skills are not added twice.
            if (staffNode.Recurited == true)
            {
                GameSystemLocator.PlayerSystem.GiveFreeStaff(owner.Id);
                GameEvent.Send(StaffEvent.OnStaffRecruit, this);
                ReloadStaffSaveData();
            }
        }

        // Set after the save reload; CalculateStaminaMax overwrites it whenever it is called.
        Stamina = 100; // 默认满体力
    }

    public void Destroy()
    {
        StopModifyToiletNeedTimer();
    }

    /// <summary>
    /// TrainingConfig is set only by ReloadStaffSaveData and ExecutePromote, so a slot without save
    /// data reads as not recruited.
    /// </summary>
    public bool IsRecruited => TrainingConfig != null;

    // 没有职员存储资料时, 返回false
    public bool ReloadStaffSaveData()
    {
        // The save record is looked up by the owning zone's ID and this slot's Index.
        _staffData = GameSystemLocator.PlayerSystem.GetStaffData(Owner.Id, Index);
        if (_staffData == null)
        {
            return false;
        }

        // The training row depends on both training ID and level, so ExecutePromote fetches it
        // again after Level changes.
        TrainingConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTrainingInfoTable.Get(_staffData.TrainingID, _staffData.Level);
        
        var firstName = GameBase.Singleton<ConfigProvider>.Instance.Tables.RandomNameTable.Get(_staffData.FirstNameID).Name.Localize();
        var familyName = GameBase.Singleton<ConfigProvider>.Instance.Tables.RandomNameTable.Get(_staffData.FamilyNameID).Name.Localize();
        _firstName = firstName;
        _fullName = firstName + " " + familyName;

        _actorAppearanceConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffAppearanceTable.Get(_staffData.AppearanceID);

        // Each saved skill ID is resolved to its Skill object, appended to _skills and applied to
        // the attribute dictionaries. Calling this method again on the same instance would append
        // the skills again.
        for (int i = 0; i < _staffData.SkillIDLists.Count; ++i)
        {
            var skill = GameSystemLocator.SkillResearchSystem.GetSkill(_staffData.SkillIDLists[i]);
            _skills.Add(skill);
            SetAttributeBySkill(skill);
        }

        return true;
    }
    
    public StaffOperateType GetOperateType()
    {
        // With save data, max level beats promotion, promotion is offered once Exp reaches
        // PromoteExp, and training is the fallback. Example: Exp 120 with PromoteExp 100 gives
        // Promote unless IsMaxLevel is true.
        if (_staffData != null)
        {
            if (IsMaxLevel())
            {
                return StaffOperateType.MaxLevel;
            }
            if (_staffData.Exp >= TrainingConfig.PromoteExp)
            {
                return StaffOperateType.Promote;
            }
            return StaffOperateType.Training;
        }
        else
        {
            // Without save data, hiring is blocked until every dependency exists and has a nonzero
            // level; an empty dependency list gives Hire.
            for (int i = 0; i < DependFacilityList.Count; ++i)
            {
                var facility = Owner.GetFacilityByID(DependFacilityList[i]);
                if (facility == null || facility.Level == 0)
                {
                    return StaffOperateType.Unavailable;
                }
            }

            return StaffOperateType.Hire;
        }
    }

    public int GetTrainingCost()
    {
        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        // The price scales with Level raised to a map exponent and is rounded to the nearest
        // TrainingFix. Example: cost 110, PriceExponent 1, Level 3, multiple 1 and fix 50 give 330
        // / 50 = 6.6, plus 0.5 = 7.1, truncated to 7, so 350.
        var cost = (int)(TrainingConfig.TrainingCost * mapConfig.PriceExponent * Mathf.Pow(_staffData.Level, mapConfig.StaffUpgradePriceMultiple) / TrainingConfig.TrainingFix + 0.5) * TrainingConfig.TrainingFix;
        if (TrainingConfig.TrainingCostItem == 1)
        {
            // Applied only when the training row's cost item is 1, and the product is truncated.
            cost = (int)(GameSystemUtils.CurrencyMultiplier * cost);
        }

        return cost;
    }

    public int GetInitSkillCount()
    {
        switch (Rank)
        {
            case GameConfig.RankType.Blue:
                return 0;
            case GameConfig.RankType.Purple:
                return 1;
            case GameConfig.RankType.Orange:
                return 2;
            default:
                return 0;
        }
    }

    public bool CanLearnSkill(Skill skill)
    {
        // Rejects, in order: a skill not yet unlocked, one already learned, one not meant for this
        // staff type, and one that repeats the SkillType and AttrType pair of a held skill. It
        // reads _staffData, so save data must be loaded.
        if (skill.State == SkillState.Locked || skill.State == SkillState.CanUnlock)
        {
            return false;
        }

        if (_staffData.SkillIDLists.Contains(skill.ID))
        {
            return false;
        }

        if (!skill.Config.CanLearnStaffTypes.Contains(StaffType))
        {
            return false;
        }
        
        for (int i = 0; i < _skills.Count; ++i)
        {
            if (_skills[i].Config.SkillType == skill.Config.SkillType && _skills[i].Config.AttrType == skill.Config.AttrType)
            {
                return false;
            }
        }
        
        return true;
    }

    public void LearnSkill(int skillID)
    {
        var skill = GameSystemLocator.SkillResearchSystem.GetSkill(skillID);
        if (skill == null)
        {
            return;
        }
        
        LearnSkill(skill);
    }

    /// <summary>
    /// Does not call CanLearnSkill itself. It updates the runtime list, the saved ID list and the
    /// attributes, then marks save data dirty and raises the learned event.
    /// </summary>
    public void LearnSkill(Skill skill)
    {
        _skills.Add(skill);
        _staffData.SkillIDLists.Add(skill.ID);

        SetAttributeBySkill(skill);
        
        GameSystemLocator.SaveDataSystem.SetDataDirty();
        GameEvent.Send(StaffEvent.OnStaffLearnedSkill, this, skill);
    }
    
    public int GetCurCanLearnSkillCount()
    {
        // Level 3 allows 2 skills and any level from 5 upward allows 4. Level reads 0 without save
        // data, which gives -1.
        return Mathf.Min(4, Level - 1);
    }

    public int GetRecruitmentCost()
    {
        var node = Owner.GetRecruitmentCost(StaffType);
        var cost = node.Cost;
        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        // Rounds to the nearest 10. Example: Cost 123 with PriceExponent 1.2 gives 14.76, plus 0.5
        // = 15.26, truncated to 15, so 150.
        return (int)((cost * mapConfig.PriceExponent / 10f) + 0.5) * 10;
    }

    public void ExecuteTraining()
    {
        // Each training adds a fixed amount of Exp and one training step; SetupAttribute then
        // recomputes both training attributes from the new step count.
        _staffData.Exp += TrainingConfig.AddExpByTranning;
        _staffData.TrainingTimes++;
        
        GameEvent.Send(StaffEvent.OnStaffTraining, this);
        SetupAttribute();
    }

    private void SetupAttribute()
    {
        // The value grows linearly with training steps. Example: init 100 and delta 20 after 3
        // trainings give 160. An attribute type of None is dropped by SetAttributeByType.
        SetAttributeByType(TrainingConfig.AttributeType1, TrainingConfig.InitValue1 + _staffData.TrainingTimes * TrainingConfig.Delta1);
        SetAttributeByType(TrainingConfig.AttributeType2, TrainingConfig.InitValue2 + _staffData.TrainingTimes * TrainingConfig.Delta2);
    }

    public int GetPromoteCost()
    {
        // Rounds PromoteCost to the nearest PromoteFix, so PromoteFix must
        // not be zero.
        var cost = (int)((float)TrainingConfig.PromoteCost / TrainingConfig.PromoteFix + 0.5) * TrainingConfig.PromoteFix;
        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        // Unlike the training cost, the currency switch here comes from the map config's
        // PromoteCostItem rather than from the training row.
        if (mapConfig.PromoteCostItem == 1)
        {
            cost = (int)(GameSystemUtils.CurrencyMultiplier * cost);
        }

        return cost;
    }

    public void ExecutePromote()
    {
        // Promotion resets Exp and training steps, so SetupAttribute recomputes attributes from
        // the new level's InitValue alone, and CalculateStaminaMax refills Stamina.
        _staffData.Exp = 0;
        _staffData.Level += 1;
        _staffData.TrainingTimes = 0;

        TrainingConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTrainingInfoTable.Get(_staffData.TrainingID, _staffData.Level);
        SetupAttribute();
        CalculateStaminaMax();

        GameEvent.Send(StaffEvent.OnStaffPromote, this);
    }

    public virtual void ConsumeStamina(GameConfig.ZoneFunctionType functionType, GameConfig.AttributeType skillAttrType = GameConfig.AttributeType.None, bool isFunctionMissing = false, int duration = 0)
    {
        // The base cost comes from the function-type table, or from a fixed config cost when the
        // function is missing, and the skill attribute reduces it in basis points. Example: cost
        // 20 with attribute 2500 gives (int)(20 × 0.75) = 15, which is sent as -15.
        int fixedCost = 0;
        if (isFunctionMissing)
        {
            fixedCost = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.FunctionMissingStaminaCost;
        }
        else
        {
            fixedCost = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(functionType).StaminaCost;
        }

        fixedCost = (int)(fixedCost * (1 - GetAttributeByType(skillAttrType) / 10000f));
        ModifyStamina(-fixedCost, duration);
    }

    public void ModifyStamina(int delta, int duration = 0)
    {
        // No stamina change and no state bar happen while the Tired feature is locked or the zone
        // is in rapid response mode.
        if (!GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameConfig.GameplayFeatureType.Tired))
        {
            return;
        }
        
        if (Owner.RapidResponseMode)
        {
            return;
        }
        
        GameSystemLocator.StateBarSystem.PopupStateBar(this, StateBarUsage.Stamina, Stamina, delta, StaminaMax, duration);
        
        // The state bar is given the value before the change; the result is clamped to
        // 0..StaminaMax. Example: Stamina 10 with delta -15 ends at 0.
        Stamina = Mathf.Clamp(Stamina + delta, 0, StaminaMax);
    }

    public bool IsMaxLevel()
    {
        var mapId = GameSystemLocator.PlayerSystem.CurMapID;
        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(mapId);
        // Only the first limit entry for this staff type is checked. Without an entry the staff is
        // never at max level, while GetMaxLevel reports 0.
        foreach (var staffUpgradeLimit in mapConfig.StaffUpgradeLimits)
        {
            if (staffUpgradeLimit.StaffType == StaffType)
            {
                if (Level >= staffUpgradeLimit.Limit)
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }
    
    public int GetMaxLevel()
    {
        var mapId = GameSystemLocator.PlayerSystem.CurMapID;
        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(mapId);
        foreach (var staffUpgradeLimit in mapConfig.StaffUpgradeLimits)
        {
            if (staffUpgradeLimit.StaffType == StaffType)
            {
                return staffUpgradeLimit.Limit;
            }
        }

        return 0;
    }
    
    protected virtual void PostProcessAfterSpawned()
    {
        // AI attributes are set up here, after spawn, and the state is reset to Idle so that
        // CanEnterRapidResponseMode accepts the staff when the zone already has rapid response on.
        InitAIAttributes();
        AIType = ActorAIType.Idle;
        
        if (Owner.RapidResponseMode)
        {
            EnterRapidResponseMode();
        }

        // The bridge is fetched last, so a subclass that uses it must call base first, as Cleaner
        // does.
        _staffMonoBridge = RootTransform.GetComponent<StaffMonoBridge>();
    }

    public GameObject GetSocketObject(GameConfig.EffectSocketType socketType)
    {
        return _staffMonoBridge.GetSocket(socketType);
    }

    public void EnterRapidResponseMode()
    {
        if (!CanEnterRapidResponseMode())
        {
            return;
        }

        _bRapidResponseMode = true;
        // The effect is taken from the object pool and parented at the model root's origin so it
        // follows the staff; ExitRapidResponseMode returns it to the pool.
        _rapidResponseModeEffect = ModuleLocator.GameObjectPool.SpawnGameObjectSync("FX_Aeration_01", null, false);
        _rapidResponseModeEffect.transform.SetParent(RootTransform);
        _rapidResponseModeEffect.transform.localPosition = Vector3.zero;
    }

    public void ExitRapidResponseMode()
    {
        // Without this guard, Restore would be called when no effect was spawned.
        if (!_bRapidResponseMode)
        {
            return;
        }

        _bRapidResponseMode = false;
        ModuleLocator.GameObjectPool.Restore(_rapidResponseModeEffect);
    }

    public bool CanEnterRapidResponseMode()
    {
        if (!IsRecruited)
        {
            return false;
        }

        // The staff must be in its own zone, not away in a toilet, lounge or other interaction
        // zone.
        if (Owner.Id != _currentInteractZone.Id)
        {
            return false;
        }

        if (AIType != ActorAIType.Idle && AIType != ActorAIType.Working && AIType != ActorAIType.CleanerRecover)
        {
            return false;
        }

        return true;
    }

    public async UniTask SpawnToSimulateWorld(Action onSpawned = null)
    {
        // Needs save data, since the appearance config comes from it and SetupAttribute reads
        // TrainingConfig and _staffData.
        var go = await ModuleLocator.Resource.LoadGameObjectAsync(_actorAppearanceConfig.Model, null);
        go.transform.rotation = BornTransform.rotation;
        // RootTransform is set before PostProcessAfterSpawned, which looks up the bridge component
        // on it.
        RootTransform = go.transform;
        InteractCircleSocket = RootTransform.Find("InteractCircle");
        WarningMsgSocket = RootTransform.Find("WarningMsgSocket");
        DialogSocket = RootTransform.Find("DialogSocket");
        FloatingTextSocket = RootTransform.Find("FloatingTextSocket");
        NavMeshAgent = go.GetComponent<NavMeshAgent>();
        // Warp places the agent at the spawn point without pathing to it.
        NavMeshAgent.Warp(BornTransform.position);
        NavMeshAgent.acceleration = 50f;
        Animator = go.GetComponent<Animator>();
        PlayAnimation(AnimationHash.IdleSit);
        SetupAttribute();
        PostProcessAfterSpawned();
        onSpawned?.Invoke();
    }

    public float GetAttributeByType(GameConfig.AttributeType attributeType)
    {
        // Missing types, including None, read as 0.
        if (_attributeDic.TryGetValue(attributeType, out var value))
        {
            return value;
        }
        
        return 0;
    }

    /// <summary>
    /// Sums the plain attribute with the department and process expert bonuses, and any missing
    /// part counts as 0. Example: 500 plain, 300 for the illness and nothing for the process give
    /// 800.
    /// </summary>
    public float GetTotalTimeAttribute(GameConfig.AttributeType attributeType, GameConfig.IllnessProficiencyType illnessProficiencyType, GameConfig.ProcessType processType)
    {
        float time = 0.0f;
        if (_attributeDic.TryGetValue(attributeType, out var value))
        {
            time += value;
        }
        
        if (_zoneExpertAttributeDic.TryGetValue(illnessProficiencyType, out var zoneValue))
        {
            time += zoneValue;
        }
        
        if (_processExpertAttributeDic.TryGetValue(processType, out var processValue))
        {
            time += processValue;
        }

        return time;
    }

    public Skill GetSkillByAttributeType(GameConfig.AttributeType attributeType)
    {
        if (_attributeSkillDic.TryGetValue(attributeType, out var value))
        {
            return value;
        }

        return null;
    }

    public async UniTaskVoid SetStaffToiletNeedValueAsyn()
    {
        // UniTask.Delay takes milliseconds. After the delay the need is forced to 100, the level
        // PostProcessAfterDTFinished treats as wanting the toilet.
        await UniTask.Delay(_intervalTime);
        if (ToiletNeedValue != 100)
        {
            ToiletNeedValue = 100;
            // Before the model is spawned only the need is raised; the toilet trip waits for a
            // later check.
            if (RootTransform != null)
            {
                TryToGoToToilet();
            } 
        }
    }

    protected override void InitAIAttributes()
    {
        // 模拟离真实系统时间最近的60的倍数的时间点的秒数, 取值在0~0.9之间
        var timerValue = ((GameTime.RealtimeSinceStartup % 60) / 60.0f) * 0.9f;

        // For a non-negative UID this gives 0.0 to 0.9 in steps of 0.1. Example: 90 s since
        // startup gives 30 / 60 × 0.9 = 0.45, and UID 13 gives 0.3, so ToiletNeedValue starts at
        // 45.
        var uidValue = (UID % 10) * 0.1f;

        // 如果秒数值大, 那么会优先使用秒数, 否则使用UID
        var max = timerValue > uidValue ? timerValue : uidValue;
        ToiletNeedValue = (int)(100f * max); // 产生公平性的百分比

        _toiletChangeDelta = Formula.GetToiletNeedDelta();
    }

    private void SetAttributeBySkill(Skill skill)
    {
        // Expert skills go into the sub-attribute dictionaries through TryAdd, so the first skill
        // for a given sub-type keeps its value and later ones are ignored; these skills never
        // reach _attributeDic.
        if (skill.Config.AttrType == GameConfig.AttributeType.DepartmentExpert)
        {
            _zoneExpertAttributeDic.TryAdd((GameConfig.IllnessProficiencyType)skill.Config.SubAttrType, skill.LevelConfig.SkillAttrValue);
            return;
        }
        
        if (skill.Config.AttrType == GameConfig.AttributeType.ProcessExpert)
        {
            _processExpertAttributeDic.TryAdd((GameConfig.ProcessType)skill.Config.SubAttrType, skill.LevelConfig.SkillAttrValue);
            return;
        }

        if (skill.Config.AttrType == GameConfig.AttributeType.CompassionateDoctor)
        {
            // CompassionateDoctor also keeps the skill object for GetSkillByAttributeType, then
            // falls through to store its value like any other attribute.
            _attributeSkillDic.TryAdd(GameConfig.AttributeType.CompassionateDoctor, skill);
        }
        
        SetAttributeByType(skill.Config.AttrType, skill.LevelConfig.SkillAttrValue);
    }

    private void SetAttributeByType(GameConfig.AttributeType attributeType, float value)
    {
        // None is the default "no attribute" value, so it is never stored and always reads
        // as 0.
        if (attributeType == GameConfig.AttributeType.None)
        {
            return;
        }
        
        _attributeDic[attributeType] = value;
    }

    private Facility _staminaFacility;

    public void BindStaminaFacility()
    {
        // The first dependency with a MaxEnerge or EnergeRecover attribute becomes the stamina
        // facility; dependencies that cannot be resolved are logged and skipped.
        foreach (var depend in MetaNode.DependFacilityNodes)
        {
            var dependFacility = Owner.GetFacilityByID(depend.FacilityInstanceID);
            if (dependFacility == null)
            {
                Log.Error($"Staff:{Index} Zone:{Owner.Id} DependFacility:{depend.FacilityInstanceID} is null");
                continue;
            }

            if (dependFacility.HasAttributeByType(GameConfig.AttributeType.MaxEnerge) ||
                dependFacility.HasAttributeByType(GameConfig.AttributeType.EnergeRecover))
            {
                _staminaFacility = dependFacility;
                break;
            }
        }

        if (_staminaFacility == null)
        {
            Log.Error($"Staff:{Index} Zone:{Owner.Id} _staminaFacility is null");
        }

        // Runs even when no facility was found, so stamina is always initialised.
        CalculateStaminaMax(true);
    }

    public void OnFacilityUpgrade(Facility facility)
    {
        // Compares by reference, so only an upgrade of the bound stamina facility recomputes
        // stamina, which also refills it.
        if (!ReferenceEquals(_staminaFacility, facility))
        {
            return;
        }
        
        CalculateStaminaMax();
    }

    public void CalculateStaminaMax(bool resetCurrent = false)
    {
        // StaminaMax is fixed at 100 and Stamina refilled; with resetCurrent the start value is
        // staggered by UID. Offsets 0 to 3 give 100, 80, 60 and 40, so UID 7 starts at 40.
        StaminaMax = 100;
        Stamina = StaminaMax;

        if (resetCurrent)
        {
            var offset = UID % 4;
            Stamina = (int)(StaminaMax * (1 - offset * 0.2f));
        }
    }

    public bool IsAllDependFacilityBuilt()
    {
        foreach (var depend in MetaNode.DependFacilityNodes)
        {
            // A dependency that cannot be resolved is skipped here, whereas in GetOperateType it
            // blocks hiring.
            var dependFacility = Owner.GetFacilityByID(depend.FacilityInstanceID);
            if (dependFacility != null && !dependFacility.HasBuilt())
            {
                return false;
            }
        }
        
        return true;
    }

    public void UpgradeRankByCycleEvent(Skill grantedSkill)
    {
        // Raises the rank by one and puts the granted skill at the front of both the runtime and
        // the saved lists; it does not check CanLearnSkill.
        _staffData.RankType += 1;

        _skills.Insert(0, grantedSkill);
        _staffData.SkillIDLists.Insert(0, grantedSkill.ID);
        SetAttributeBySkill(grantedSkill);
        
        GameSystemLocator.SaveDataSystem.SetDataDirty();
    }
    
    public override bool TryToGoToToilet()
    {
        // Refused during rapid response or when not Idle. Returning false leaves ToiletNeedValue
        // at its value, so PostProcessAfterDTFinished can retry after the next task.
        if (_bRapidResponseMode)
        {
            return false;
        }
        
        if (this.AIType != ActorAIType.Idle)
        {
            return false;
        }

        BIReporter.OnEvent_add_mechanism_active(Owner, 2);

        var toilet = GameSystemLocator.HospitalDispatchSystem.GetToiletZone(_subdistrict);   // 不能使用GetAvailableZone，否则分院不在同一层时职员没法使用
        if (toilet == null || toilet.IsFull())
        {
            // 候诊队列已满, 下次等再入队
            return false;
        }
        
        // State and zone are set before the walk starts, so from here the staff is queued at the
        // toilet and CanEnterRapidResponseMode rejects it.
        AIType = ActorAIType.PendingExeTask;
        ActionFunction = GameConfig.ZoneFunctionType.RelieveOneself;

        _currentInteractZone = toilet;
        _currentInteractZone.PendingLineupActors.Add(this);
        GotoCheckingPosition(toilet.GetCheckingPoint(), SimulateDirector.CancelToken).Forget();
        // The owner zone's load is rebalanced once the staff leaves, and the queue-limit warning
        // is cleared when GetQueueingEnabledDCount returns 0.
        GameSystemLocator.HospitalDispatchSystem.DynamicBalanceZoneLoadCount(Owner);
        if (Owner.GetQueueingEnabledDCount() == 0)
        {
            GameSystemLocator.WarningMsgSystem.RemoveMsg(WarningType.QueueMaxLimit, Owner);
        }
        GameEvent.Send(HospitalEvent.OnUrgeToUrinate, this);

        return true;
    }

    public override async UniTaskVoid AfterUsingToilet(CancellationToken clt)
    {
        await ReturnToTheOffice(clt);
    }

    public async UniTaskVoid AfterResting(CancellationToken clt)
    {
        await ReturnToTheOffice(clt);
    }

    private async UniTask ReturnToTheOffice(CancellationToken clt)
    {
        // Reset first so the Owner.Id check in CanEnterRapidResponseMode passes again; for the
        // same reason AIType is set to Idle before EnterRapidResponseMode.
        _currentInteractZone = Owner;
        
        await MoveToDestination(BornTransform.position, clt);
        RootTransform.rotation = BornTransform.rotation;
        await DTUitl.WaitForAnimationFinish(this, AnimationHash.IdleToSitting, clt);
        AIType = ActorAIType.Idle;
        if (Owner.RapidResponseMode)
        {
            EnterRapidResponseMode();
        }
        Owner.TryExecuteWhenDTNodeValidate();
    }

    public void SetPendingDrinkCoffeeState(CoffeeMachineFacility facility)
    {
        _pendingInteractCoffeeMachine = facility;
        _pendingDrinkCoffee = true;
    }
    
    public void PostProcessAfterDTFinished()
    {
        // Priority after a task: rapid response suppresses everything, then a pending coffee, then
        // the toilet, then exhaustion.
        if (_bRapidResponseMode)
        {
            return;
        }
        
        if (_pendingDrinkCoffee)
        {
            AIType = ActorAIType.Resting;
            AI_DrinkingCoffee().Forget();
            return;
        }
        
        // Toilet和Stamina大于0优先级不同, 小于等于0只复现高优先级
        if (ToiletNeedValue == 100)
        {
            if (TryToGoToToilet())
            {
                return;
            }
        }
        
        if (Stamina <= 0)
        {
            // Only an Idle staff is sent to rest or to stroll.
            if (AIType != ActorAIType.Idle)
            {
                return;
            }
            GameSystemLocator.HospitalDispatchSystem.DynamicBalanceZoneLoadCount(Owner);
            GameEvent.Send(HospitalEvent.OnStaffTired, this);
            BIReporter.OnEvent_add_mechanism_active(Owner, 1);

            // 如果分院没有支持休息的区域, 那么使用通用区域
            var loungeZone = GameSystemLocator.HospitalDispatchSystem.GetAvailableZoneByZoneType((_subdistrict, GameConfig.ZoneType.StaffLounge));
            // The lounge is searched in this staff's sub-district, and either a null zone or a
            // null resting node leads to the stroll branch.
            var restingNode = loungeZone?.GetAvailableRestingUSNode();

            if (restingNode != null)
            {
                AIType = ActorAIType.Resting;
                restingNode.Execute(this, SimulateDirector.Instance.WorldCTS.Token).Forget();
            }
            else
            {
                // 卡在奇怪位置(没有允许休息的区域)
                AIType = ActorAIType.Stroll;
                AI_Stroll(SimulateDirector.Instance.WorldCTS.Token).Forget();
            }
            if (Owner.GetQueueingEnabledDCount() == 0)
            {
                GameSystemLocator.WarningMsgSystem.RemoveMsg(WarningType.QueueMaxLimit, Owner);
            }
        }
    }

    private async UniTask AI_DrinkingCoffee()
    {
        // Walks to the machine, drinks, applies the boosted recovery, walks back and sits; only
        // then is the machine notified and the pending flag cleared.
        await MoveToDestination(_pendingInteractCoffeeMachine.InteractPosition, SimulateDirector.CancelToken);
        RootTransform.rotation = _pendingInteractCoffeeMachine.InteractRotation;
        await DTUitl.WaitForAnimationFinish(this, AnimationHash.AS_StandingDrink,SimulateDirector.CancelToken);
        // CoffeeConnoisseur is in basis points, like the other skill attributes. Example: 2000 turns
        // a recovery of 30 into 36.
        var recoverValue = (int)(_pendingInteractCoffeeMachine.GetStaminaRecoverValue() * (1 + GetAttributeByType(GameConfig.AttributeType.CoffeeConnoisseur) / 10000f));
        // ModifyStamina skips this recovery while the Tired feature is locked or rapid response is
        // on.
        ModifyStamina(recoverValue);
        await MoveToDestination(BornTransform.position, SimulateDirector.CancelToken);
        RootTransform.rotation = BornTransform.rotation;
        await DTUitl.WaitForAnimationFinish(this, AnimationHash.IdleToSitting, SimulateDirector.CancelToken);
        AIType = ActorAIType.Idle;
        _pendingInteractCoffeeMachine.OnCoffeeDrank();
        _pendingDrinkCoffee = false;
        Owner.TryExecuteWhenDTNodeValidate();
    }
    
    public async UniTaskVoid AI_Stroll(CancellationToken token)
    {
        // -1 means there is no previous stop, so the first choice may be any stroll point.
        int wayPointIndex = -1;
        while (!token.IsCancellationRequested)
        {
            var choice = SelectStrollPosition(wayPointIndex);
            wayPointIndex = choice.Item1;
            var destination = choice.Item2;
            await MoveToDestination(destination, token);
            await PlayRecoverStaminaAnim(token);
            // Each lap restores stamina once. The loop ends on cancellation or when Stamina
            // reaches StaminaMax, and then the staff returns to its seat.
            if (Stamina == StaminaMax)
            {
                break;
            }
        }
        await MoveToDestination(BornTransform.position, token);
        RootTransform.rotation = BornTransform.rotation;
        await DTUitl.WaitForAnimationFinish(this, AnimationHash.IdleToSitting, token);
        AIType = ActorAIType.Idle;
        Owner.TryExecuteWhenDTNodeValidate();
    }
    
    private (int, Vector3) SelectStrollPosition(int wayPointIndex)
    {
        // With a single point there is nothing else to pick, so it is returned without the redraw
        // loop.
        if (Owner.MetaNodeNode.StrollPoints.Count == 1)
        {
            return (0, Owner.MetaNodeNode.StrollPoints[0].position);
        }
        int strollPointIndex = Random.GetRandom(0, Owner.MetaNodeNode.StrollPoints.Count);
        // Redraws until the index differs from the previous stop, so two consecutive stops are
        // never the same point.
        while (strollPointIndex == wayPointIndex)
        {
            strollPointIndex = Random.GetRandom(0, Owner.MetaNodeNode.StrollPoints.Count);
        }
        return (strollPointIndex, Owner.MetaNodeNode.StrollPoints[strollPointIndex].position);
    }

    private async UniTask PlayRecoverStaminaAnim(CancellationToken token)
    {
        PlayAnimation(AnimationHash.AS_StandingMoblileCalling);
        
        // Waits one frame so the Animator reports the newly played state before its length is
        // read.
        await UniTask.Yield(token);
        var clipDuration = Animator.GetCurrentAnimatorStateInfo(0).length;
        var strollRecoverValue = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.StaminaRecoverInStroll;
        GameSystemLocator.StateBarSystem.PopupStateBar(this, StateBarUsage.Stamina, Stamina, strollRecoverValue, StaminaMax, (int)(clipDuration * 1000));
        
        // Adds the recovery directly, without the feature and rapid-response checks in
        // ModifyStamina, and clamps it to 0..StaminaMax.
        Stamina = Mathf.Clamp(Stamina + strollRecoverValue, 0, StaminaMax);

        // The clip length in seconds is converted to milliseconds for both the state bar and the
        // delay.
        await UniTask.Delay((int)(clipDuration * 1000), cancellationToken: token);
    }
}
