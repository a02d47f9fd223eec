/*
 * Combines one illness's read-only config row with its optional save record and derives a research
 * state from them. IllnessSystem creates each instance, binds its save data and calls UpdateState;
 * a null record means locked and level 0. The mutators and the cure, claim and red-dot queries
 * read the record directly, so they need BindData with a non-null record first. IsAllDTMethodReady
 * asks HospitalDispatchSystem whether every function the exam, test and treatment steps depend on
 * is active.
 */
using System.Collections.Generic;
using AlkaidEngine;
using GameBase;
using GameConfig;

/// <summary>
/// 病种运行时数据（视图/逻辑包装）
/// 负责把「静态配置」和「动态存档数据」组合成一个
/// 统一的逻辑对象，供 UI / 科研 / 治疗系统使用。
/// </summary>
public class Illness
{
    /// <summary>
    /// 静态配置（表格数据，只读）
    /// </summary>
    public IllnessConfig Config;

    /// <summary>
    /// 当前解锁 / 科研状态
    /// 由 Init 根据条件计算
    /// </summary>
    public IllnessState State;

    /// <summary>
    /// 动态存档数据（只读引用）
    /// null = 未解锁
    /// </summary>
    private IllnessData _data;
    
    public int ID => Config.Id;

    /// <summary>
    /// 是否已解锁（存在存档数据）
    /// </summary>
    public bool IsUnlocked => _data != null;

    /// <summary>
    /// 当前等级（未解锁则为 0）
    /// </summary>
    public int Level => _data?.Level ?? 0;

    public bool bWatched => _data?.bWatched ?? false;
    
    /// <summary>
    /// 是否已满级
    /// </summary>
    public bool IsMaxLevel => _data != null && _data.Level >= GameSettings.IllnessMaxLevel;

    // Config 包装属性
    public string Icon => Config.Icon;
    public string SketchIcon => Config.SketchIcon;
    public string Name => Config.Name.Localize();
    public string Desc => Config.Desc.Localize();
    
    public IllnessProficiencyType IllnessType => Config.IllnessType;
    
    public Illness(IllnessConfig config)
    {
        Config = config;
        State = IllnessState.Locked;
    }
    
    /// <summary>
    /// 由系统层绑定存档数据
    /// </summary>
    public void BindData(IllnessData data)
    {
        _data = data;
    }

    /// <summary>
    /// 根据当前数据刷新状态
    /// </summary>
    public void UpdateState()
    {
        // Save data wins over every other check. Once a record is bound, the state is
        // CanDeepResearch below GameSettings.IllnessMaxLevel and MaxLevel at or above it, whatever
        // the map or unlock condition says.
        if (_data != null)
        {
            State = _data.Level < GameSettings.IllnessMaxLevel
                ? IllnessState.CanDeepResearch
                : IllnessState.MaxLevel;
            return;
        }
        
        // Without data, the map's unlock list is consulted before the config condition, so a map
        // lock overrides a met hospital level.
        if (GameSystemLocator.IllnessSystem.IsIllnessLocked(Config.Id))
        {
            State = IllnessState.Locked;
            return;
        }

        State = EvaluateUnlockCondition();
    }
    
    /// <summary>
    /// 执行深度研究
    /// </summary>
    public void ExecuteDeepResearch()
    {
        // State is not recomputed here; it changes only on the next UpdateState.
        _data.Level += 1;
    }

    public void ExecuteWatch()
    {
        _data.bWatched = true;
    }

    /// <summary>
    /// 评估当前病种的解锁条件
    /// </summary>
    private IllnessState EvaluateUnlockCondition()
    {
        // Any condition type not handled below stays Locked.
        switch (Config.UnLockCondition)
        {
            case IllnessUnlockConditionType.TimeOfNoon://暂时还做不了
                return IllnessState.Locked;

            case IllnessUnlockConditionType.HospitalLevel://暂时解锁条件只有医院等级
                return GameSystemLocator.PlayerSystem.HospitalLevel >= Config.ConditionValue
                    ? IllnessState.CanResearch
                    : IllnessState.Locked;
        }

        return IllnessState.Locked;
    }
    
    //获取治疗后恢复的HP值
    public int GetTreatmentRecoverHpValue(ZoneFunctionType dtFunction)
    {
        // Returns the HP of the first treatment method for this function, or 0 when none matches.
        foreach (var method in Config.MedicalTreatmentMethod)
        {
            if (method.DependencyFunction == dtFunction)
            {
                return method.HpRecover;
            }
        }
        
        return 0;
    }

    /// <summary>
    /// 增加病种的治愈数
    /// </summary>
    public void AddCuredPatientCount()
    {
        _data.CuredCount++;
        GameEvent.Send(RewardsEvent.OnRefreshRewards, this);
    }

    /// <summary>
    /// 获取病种的治愈数
    /// </summary>
    /// <returns></returns>
    public int GetCuredPatientCount() => _data.CuredCount;

    /// <summary>
    /// 检查病种的治愈奖励是否领取
    /// </summary>
    /// <param name="index">是第几个奖励</param>
    /// <returns>领取记录</returns>
    public bool CheckClaimRecord(int index)
    {
        // Only indices 0 to 2 map to bits, with mask = 1 << index. Example: a record of 5 (bits 0
        // and 2) reports indices 0 and 2 as claimed and 1 as not.
        if (index is < 0 or > 2)
            return false;
            
        var mask = 1 << index;
        return (_data.ClaimRecord & mask) == mask;
    }
	
    /// <summary>
    /// 设置病种的治愈奖励是否领取
    /// </summary>
    /// <param name="claimrecord">领取数据</param>
    public void SetClaimRecord(int claimrecord)
    {
        // OR only sets bits, so a claim is never cleared here. The argument is a mask, not an
        // index: 2 marks the second reward.
        _data.ClaimRecord |= claimrecord;
            
        GameEvent.Send(RewardsEvent.OnRefreshRewards, this);
    }

    /// <summary>
    /// 病种是否要红点
    /// </summary>
    /// <returns></returns>
    public bool CheckIllnessGoRedDot()
    {
        // Three reward tiers are checked, so Config.CuredRewards needs at least three entries. Any
        // unclaimed tier whose cure threshold is met lights the dot.
        for (var i = 0; i < 3; i++)
        {
            if(CheckClaimRecord(i))
                continue;

            if (GetCuredPatientCount() >= Config.CuredRewards[i].CuredCount)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsAllDTMethodReady()
    {
        // An empty method list counts as ready, so an illness with no steps of one kind passes
        // that check.
        if (!IsAllDTMethodReady(Config.PhysicalExamMethod))
            return false;
        
        if (!IsAllDTMethodReady(Config.MedicalTestMethod))
            return false;
            
        if (!IsAllDTMethodReady(Config.MedicalTreatmentMethod))
            return false;
        
        return true;
    }
    
    private bool IsAllDTMethodReady(List<DTMethod> dtMethods)
    {
        
        for (int i = 0; i < dtMethods.Count; i++)
        {
            var method = dtMethods[i];
            var function = method.DependencyFunction;
            
            if(!GameSystemLocator.HospitalDispatchSystem.IsZoneFunctionTypeActive(function))
                return false;
        }

        return true;
    }
}
