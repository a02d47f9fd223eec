/*
 * Wraps one placed facility. It reads the instance config and the per-level base config, tracks
 * level and build state, and checks unlock and upgrade conditions against player progress. It also
 * prices the next level and instantiates the level's model under its meta node. Setting Level
 * reloads the base config, and SetupAttributeType copies that config's attributes into a
 * dictionary that subclasses read. Models are created through SpawnToSimulateWorld or Upgrade,
 * both of which end in OnSpawned, which subclasses extend.
 */
#nullable enable
using System;
using System.Collections.Generic;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using UnityEngine;

public class Facility : WorkshopNode
{
    public Zone Zone { get; set; }
    private FacilityMetaNode? _metaNode;

    private FacilityInstConfig? _facilityInstConfig;

    private FacilityBaseInfoConfig? _facilityBaseInfoConfig;

    private Animator? _animator;

    private int _level = 0;
    
    private FacilityState _state;

    /// <summary>
    /// Set by the first OnSpawned. It guards shared-facility registration and tells subclasses the
    /// model has spawned at least once.
    /// </summary>
    protected bool _bValidate;

    /// <summary>
    /// Filled from the base config's two attribute slots. Entries are overwritten but never
    /// removed, so a type missing from a later level keeps its earlier value.
    /// </summary>
    private Dictionary<AttributeType, float> _attributeDic = new Dictionary<AttributeType, float>();
    

    public FacilityMetaNode? MetaNode
    {
        get => _metaNode;
        set
        {
            // Setting the meta node also loads the instance config, which the Level setter and the
            // condition checks read.
            _metaNode = value;
            if (_metaNode != null)
            {
                _facilityInstConfig = Singleton<ConfigProvider>.Instance.Tables.FacilityInstConfigTable!.Get(_metaNode.FacilityInstanceID);
            }
        }
    }

    public FacilityInstConfig? FacilityInstConfig => _facilityInstConfig;

    public FacilityBaseInfoConfig? FacilityBaseInfoConfig => _facilityBaseInfoConfig;

    public int Level
    {
        get => _level;
        set
        {
            _level = value;
            // Level 0 (unbuilt) still loads the level-1 base row, so the type, name and model are
            // available before building.
            _facilityBaseInfoConfig = Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable!.Get(_facilityInstConfig!.FacilityBaseID, _level == 0 ? 1 : _level);
            
            // An unbuilt facility in an unlocked zone whose InitLevel is above zero is built on
            // the spot. The level jumps to InitLevel, player data and zone experience are updated,
            // and the built event fires. Because the constructor assigns Level, this can happen
            // during construction.
            if (_level == 0 && _facilityInstConfig.InitLevel > 0 && Zone.IsUnlocked())
            {
                _level = _facilityInstConfig.InitLevel;
                _facilityBaseInfoConfig = Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable!.Get(_facilityInstConfig.FacilityBaseID, _level);
                GameSystemLocator.PlayerSystem.AddFacilityByInitLevel(Id, _level);
                GameSystemLocator.PlayerSystem.AddExpToZone(Zone.Id, 1);
                GameEvent.Send(FacilityEvent.OnFacilityBuilt, this);
            }
        }
    }

    public FacilityType FacilityType => _facilityBaseInfoConfig!.FacilityType;
    
    public FacilityState State => _state;
    
    public string LocalizeName => _facilityBaseInfoConfig!.Name.Localize();

    public Facility(Zone zone, FacilityMetaNode metaNode)
    {
        // Zone and MetaNode must be set before Level, whose setter reads the instance config and
        // the zone. SetupAttributeType must follow Level so it reads the right base row.
        Zone = zone;
        MetaNode = metaNode;
        Id = metaNode.FacilityInstanceID;
        SceneRoot = metaNode.gameObject;
        Position = metaNode.transform.position;
        Level = GameSystemLocator.PlayerSystem.GetFacilityLevel(Id);
        SetupAttributeType();
    }

    public async UniTask SpawnToSimulateWorld()
    {
        // Destroys any model already spawned so respawning leaves no duplicate.
        if (FacilityGo != null)
        {
            UnityEngine.Object.Destroy(FacilityGo);
        }

        FacilityGo = await ModuleLocator.Resource.LoadGameObjectAsync(_facilityBaseInfoConfig!
            .Model, _metaNode!.transform);
        // Parenting without keeping world position, then zeroing local position and rotation,
        // places the model exactly on the meta node.
        FacilityGo.transform.SetParent(_metaNode.transform, false);
        FacilityGo.transform.localPosition = Vector3.zero;
        FacilityGo.transform.localRotation = Quaternion.identity;
        OnSpawned();
    }

    public bool HasBuilt()
    {
        return _level > 0;
    }
    
    public bool IsMaxLevel()
    {
        var map = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        // The facility is maxed when the current map's limit for its function type is reached, or
        // when the config has no row for the next level.
        if (_level >= map!.GetFacilityUpgradeLimit(_facilityBaseInfoConfig!.FunctionType))
        {
            return true;
        }
        
        var nextInfoConfig = Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable!.Get(_facilityInstConfig!.FacilityBaseID, _level + 1);
        if (nextInfoConfig == null)
        {
            return true;
        }
        
        return false;
    }

    public (CurrencyType, int) GetUpgradeCostInfo()
    {
        var nextInfoConfig = Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable!.Get(_facilityInstConfig!.FacilityBaseID, _level + 1);
        if (nextInfoConfig == null)
        {
            // A missing next level or map yields an unaffordable price of int.MaxValue diamonds.
            return (CurrencyType.Diamond, int.MaxValue);
        }

        var map = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable!.Get(GameSystemLocator.PlayerSystem.CurMapID);
        if (map == null)
        {
            return (CurrencyType.Diamond, int.MaxValue);
        }
        
        var cost = nextInfoConfig.Cost;

        var priceData = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable;
        var unlockLevel = _level + 1;
        var priceMultipleBase = priceData.PriceMultipleBase;
        // Dividing the two powers leaves unlockLevel raised to ZoneUnlockPriceMultiple, because
        // PriceMultipleBase cancels out.
        var classFactor = Mathf.Pow(unlockLevel, map.ZoneUnlockPriceMultiple + priceMultipleBase) / Mathf.Pow(unlockLevel, priceMultipleBase);
        
        switch (nextInfoConfig.Currency)
        {
            case CurrencyType.Gold:
                // Gold costs are scaled, divided by CostFix, rounded half up through +0.5 and int
                // truncation, then multiplied back so the price is a multiple of CostFix. For
                // example, a scaled cost of 1234 with CostFix 10 gives (int)(123.4+0.5) = 123,
                // times 10 = 1230.
                cost = (int)(cost * map.PriceExponent * classFactor * GameSystemUtils.CurrencyMultiplier / nextInfoConfig.CostFix + 0.5) *
                    nextInfoConfig.CostFix;//真实价格 = (花费*倍率*内部程序约定）/修正系数**真实价格四舍五入
                break;
            case CurrencyType.Diamond:
                // Diamond costs take only the map's multiplier; any other currency keeps the
                // config cost.
                cost *= map.DiamondPriceMultiple;
                break;
        }
        
        return (nextInfoConfig.Currency, cost);
    }

    public bool IsBuildLocked()
    {
        // Returns true at the first unmet condition. A None entry or an unlisted type ends the
        // scan with false, so later conditions are not checked. An empty list means unlocked.
        foreach (var unlockCondition in _facilityInstConfig!.UnlockCondition)
        {
            switch (unlockCondition.ConditionType)
            {
                case FacilityUnlockConditionType.HospitalLevel:
                {
                    if (GameSystemLocator.PlayerSystem.HospitalLevel < unlockCondition.ConditionValue)
                        return true;
                    break;
                }
                case FacilityUnlockConditionType.RDlevel:
                {
                    if (GameSystemLocator.PlayerSystem.RDLevel < unlockCondition.ConditionValue)
                        return true;
                    break;
                }
                case FacilityUnlockConditionType.ZoneLevel:
                {
                    if (GameSystemLocator.PlayerSystem.GetZoneLevel(Zone.Id) < unlockCondition.ConditionValue)
                        return true;
                    break;
                }
                case FacilityUnlockConditionType.None:
                {
                    return false;
                }
                default: return false;
            }
        }
        return false;
    }

    public bool IsUpgradeLocked()
    {
        // A facility at level 0 is never reported as upgrade-locked here.
        if (_level == 0)
        {
            return false;
        }
        foreach (var upgradeCondition in _facilityBaseInfoConfig!.UpgradeConditions)
        {
            switch (upgradeCondition.ConditionType)
            {
                case FacilityUpgradeConditionType.HospitalLevel:
                {
                    // Off that map this returns false at once, skipping any later conditions.
                    if (GameSystemLocator.PlayerSystem.CurMapID != 1) //只有在医院地图中才有解锁条件
                        return false;
                    if (GameSystemLocator.PlayerSystem.HospitalLevel < upgradeCondition.ConditionValue)
                        return true;
                    break;
                }
                case FacilityUpgradeConditionType.RDlevel:
                {
                    if (GameSystemLocator.PlayerSystem.RDLevel < upgradeCondition.ConditionValue)
                        return true;
                    break;
                }
                case FacilityUpgradeConditionType.ZoneLevel:
                {
                    if (GameSystemLocator.PlayerSystem.GetZoneLevel(Zone.Id) < upgradeCondition.ConditionValue)
                        return true;
                    break;
                }
                case FacilityUpgradeConditionType.None:
                {
                    return false;
                }
                default: return false;
            }
        }
        return false;
    }

    public FacilityUpgradeCondition? GetUnsatisfiedUpgradeCondition()
    {
        // Unlike IsUpgradeLocked, this walks every condition and does not check level 0. A
        // hospital-level condition off map 1, a None entry or any other type is skipped, and the
        // first unmet condition is returned, or null.
        foreach (var upgradeCondition in _facilityBaseInfoConfig!.UpgradeConditions)
        {
            switch (upgradeCondition.ConditionType)
            {
                case FacilityUpgradeConditionType.HospitalLevel:
                {
                    if (GameSystemLocator.PlayerSystem.CurMapID == 1 && //只有在医院地图中才有解锁条件
                        GameSystemLocator.PlayerSystem.HospitalLevel < upgradeCondition.ConditionValue)
                    {
                        return upgradeCondition;
                    }
                    break;
                }
                case FacilityUpgradeConditionType.RDlevel:
                {
                    if (GameSystemLocator.PlayerSystem.RDLevel < upgradeCondition.ConditionValue)
                    {
                        return upgradeCondition;
                    }
                    break;
                }
                case FacilityUpgradeConditionType.ZoneLevel:
                {
                    if (GameSystemLocator.PlayerSystem.GetZoneLevel(Zone.Id) < upgradeCondition.ConditionValue)
                    {
                        return upgradeCondition;
                    }
                    break;
                }
            }
        }
        return null;
    }

    public FacilityUnlockCondition? GetUnsatisfiedUnlockCondition()
    {
        // Uses the same checks as IsBuildLocked, but returns the first unmet condition and skips
        // None or other types instead of stopping at them.
        foreach (var unlockCondition in _facilityInstConfig!.UnlockCondition)
        {
            switch (unlockCondition.ConditionType)
            {
                case FacilityUnlockConditionType.HospitalLevel:
                {
                    if (GameSystemLocator.PlayerSystem.HospitalLevel < unlockCondition.ConditionValue)
                    {
                        return unlockCondition;
                    }
                    break;
                }
                case FacilityUnlockConditionType.RDlevel:
                {
                    if (GameSystemLocator.PlayerSystem.RDLevel < unlockCondition.ConditionValue)
                    {
                        return unlockCondition;
                    }
                    break;
                }
                case FacilityUnlockConditionType.ZoneLevel:
                {
                    if (GameSystemLocator.PlayerSystem.GetZoneLevel(Zone.Id) < unlockCondition.ConditionValue)
                    {
                        return unlockCondition;
                    }
                    break;
                }
            }
        }
        return null;
    }

    public bool Upgrade(CurrencyType type, int cost)
    {
        // The setter reloads the base config for the new level. Since the level is now at least 1,
        // its auto-build branch cannot run.
        Level++;
        GameSystemLocator.PlayerSystem.FacilityLevelUp(Id, type, cost);
        GameSystemLocator.PlayerSystem.AddExpToZone(Zone.Id, 1);
        // Attributes are refreshed after the level change so they come from the new level's row.
        SetupAttributeType();
        // Going from 0 to 1 counts as building; any other step is an upgrade, with its own sound,
        // report and event.
        if (_level == 1)
        {
            ModuleLocator.Audio.Play(AlkaidEngine.AudioType.Sound, "AU_Sound_Facility_Build_New");
            OnBuilt();
            BIReporter.OnEvent_facility_build(this, (int)type, cost);
            GameEvent.Send(FacilityEvent.OnFacilityBuilt, this);
        }
        else
        {
            BIReporter.OnEvent_facility_upgrade(this, (int)type, cost);
            GameEvent.Send(FacilityEvent.OnFacilityUpgrade, this);
            OnUpgrade();
            ModuleLocator.Audio.Play(AlkaidEngine.AudioType.Sound, "AU_Sound_Facility_Upgrade");
        }
        
        GameSystemLocator.SaveDataSystem.SetDataDirty();
        if (FacilityGo != null)
        {
            UnityEngine.Object.Destroy(FacilityGo);
        }

        // The model is reloaded synchronously and OnSpawned runs again. _bValidate stays set, so
        // shared registration is not repeated.
        FacilityGo = ModuleLocator.Resource.LoadGameObject(_facilityBaseInfoConfig!.Model, null);
        FacilityGo.transform.SetParent(_metaNode!.transform, false);
        FacilityGo.transform.localPosition = Vector3.zero;
        FacilityGo.transform.localRotation = Quaternion.identity;
        OnSpawned();
        Zone.OnFacilityUpgrade(this);
        
        // Always returns true. The cost and currency are only passed on to the player system and
        // the report.
        return true;
    }

    public float GetAttributeByType(AttributeType attributeType)
    {
        // Missing attribute types read as 0.
        if (_attributeDic.TryGetValue(attributeType, out var value))
        {
            return value;
        }
        return 0f;
    }
    
    public bool HasAttributeByType(AttributeType attributeType)
    {
        if (_attributeDic.TryGetValue(attributeType, out var value))
        {
            return true;
        }
        return false;
    }
    
    public void RefreshState()
    {
        // States are checked in priority order: built, then locked, then recommended by the zone,
        // otherwise buildable.
        if (HasBuilt())
        {
            _state = FacilityState.Built;
            return;
        }

        if (IsBuildLocked())
        {
            _state = FacilityState.Locked;
            return;
        }

        if (Zone.IsRecommendBuildFacility(this))
        {
            _state = FacilityState.Recommand;
            return;
        }

        _state = FacilityState.CanBuilt;
    }
    
    private void SetAttributeByType(AttributeType attributeType, float value)
    {
        // None is never stored.
        if (attributeType == AttributeType.None)
        {
            return;
        }

        if (_attributeDic.TryGetValue(attributeType, out var oldValue))
        {
            _attributeDic[attributeType] = value;
        }
        else
        {
            _attributeDic.Add(attributeType, value);
        }
    }

    protected override void OnBuilt()
    {
        Zone.OnFacilityBuilt(this);
    }

    private void SetupAttributeType()
    {
        SetAttributeByType(_facilityBaseInfoConfig!.AttributeType1, _facilityBaseInfoConfig.AttributeValue1);
        SetAttributeByType(_facilityBaseInfoConfig.AttributeType2, _facilityBaseInfoConfig.AttributeValue2);
    }

    protected override void OnSpawned()
    {
        _animator = FacilityGo.GetComponent<Animator>();
        // The build animation plays only in game mode and only when the model has an Animator.
        if (Singleton<SimulateDirector>.Instance.WorldState == SimulateWorldState.InGame)
        {
                //测试数据模拟器进入游戏模式时不需要播放设备建造动画
            if (_animator != null)
            {
                _animator.Play(AnimationHash.FacilityBorn);
            }
        }
        if (!_bValidate)
        {
            _bValidate = true;
            var facilityType = _facilityBaseInfoConfig!.FacilityType;
            // These four types are registered once per facility with the shared facility system,
            // keyed by zone id and facility type.
            if (facilityType == FacilityType.Cabinet ||
                facilityType == FacilityType.BloodAnalysis ||
                facilityType == FacilityType.BloodChemistry ||
                facilityType == FacilityType.DNAAnalysis)
            {
                GameSystemLocator.SharedFacilitySystem.RegisterSharedFacility((Zone.Id, _facilityBaseInfoConfig!.FacilityType), this);
            }
        }

    }

    public void PlayAnimation(int hash)
    {
        // Relies on OnSpawned having found an Animator on the model.
        _animator!.Play(hash);
    }
}


public static class FacilityFactory
{
    public static Facility CreateFacility(Zone zone, FacilityMetaNode facilityNode)
    {
        // The type comes from the level-1 base row, so the choice of subclass does not depend on
        // the saved level.
        var metaInfo = Singleton<ConfigProvider>.Instance.Tables.FacilityInstConfigTable.Get(facilityNode.FacilityInstanceID);
        var baseInfo = Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable.Get(metaInfo.FacilityBaseID, 1);
        switch (baseInfo.FacilityType)
        {
            case FacilityType.Café:
                return new CoffeeMachineFacility(zone, facilityNode);
            case FacilityType.TrashCanOutside:
            case FacilityType.TrashCanInside:
                return new TrashBinFacility(zone, facilityNode);
            default:
                return new Facility(zone, facilityNode);
        }
    }
}
