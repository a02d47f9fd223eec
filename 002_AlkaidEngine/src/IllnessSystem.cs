/*
 * Builds one Illness per row of the illness table, binds each to its save record, and keeps them
 * in both a list and an id dictionary. OnStart runs when the framework starts the system and again
 * on every save reload, replacing both collections each time. ResearchIllness consumes the
 * configured item, creates a level-0 save record and refreshes every illness's state.
 * IsIllnessLocked answers Illness.UpdateState from the current map's patient unlock list.
 */
using AlkaidEngine;
using GameBase;
using GameConfig;
using System.Collections.Generic;

/// <summary>
/// 系统优先级设置为 持久型系统 第一优先级，在进入游戏场景之前被加载
/// </summary>
[SystemPriority(100)]
public class IllnessSystem : GameSystem
{
    /// <summary>
    /// 动态存档数据（病种解锁 / 等级 / 治疗数）
    /// </summary>
    private List<IllnessData> _illnessDatas;
    
    private Dictionary<int, Illness> _illnessesDic;
    public List<Illness> IllnessesList;
    
    /// <summary>
    /// 系统生命周期：Init
    /// 系统对象创建后立即调用
    /// 用途：注册监听、初始化成员变量（不读任何外部数据）
    /// </summary>
    public override void Init()
    {
        // Each reload builds new Illness objects, so references taken earlier point to the
        // replaced ones.
        GameEvent.AddEventListener(AppEvent.OnSaveDataReload, OnStart);
        
    }

    /// <summary>
    /// 系统生命周期：OnStart
    /// 框架判定可以开始工作时调用(游戏进入场景后调用)
    /// </summary>
    public override void OnStart()
    {
        _illnessDatas = GameSystemLocator.SaveDataSystem.CurData.IllnessDatas;
        
        var tables = ConfigProvider.Instance.Tables;
        var configs = tables.IllnessTable.DataList;
        
        _illnessesDic = new Dictionary<int, Illness>();
        IllnessesList =  new List<Illness>(configs.Count);
        
        foreach (var cfg in configs)
        {
            var illness = new Illness(cfg);
            
            // Dictionary.Add throws on a repeated Id, so the table's ids must be unique.
            _illnessesDic.Add(cfg.Id, illness);
            IllnessesList.Add(illness);
            
            // Data is bound before UpdateState because the state depends on whether a save record
            // exists. GetIllnessData is a linear scan that returns null for an illness never
            // researched.
            illness.BindData(GetIllnessData(cfg.Id));
            illness.UpdateState();
        }
    }
    
    public Illness GetIllness(int id)
    {
        _illnessesDic.TryGetValue(id, out var illness);
        return illness;
    }

    public bool IsIllnessLocked(int id)
    {
        foreach (var unlock in GameSystemLocator.PlayerSystem.MapConfig.PatientUnlockList)
        {
            // An illness is unlocked on this map only if some entry has its id and an unlock level
            // at or below the hospital level; with no such entry it stays locked.
            if (unlock.ID == id && unlock.UnlockLevel <= GameSystemLocator.PlayerSystem.HospitalLevel)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsIllnessGoRedDot()
    {
        for (int i = 0; i < IllnessesList.Count; i++)
        {
            if (IllnessesList[i].CheckIllnessGoRedDot())
            {
                return true;
            }
        }

        return false;
    }
    
    public bool ResearchIllness(Illness illness)
    {
        // Illnesses unlocked by hospital level are refused here.
        if (illness.Config.UnLockCondition == IllnessUnlockConditionType.HospitalLevel)
            return false;
            
        // 按照配置需求，逐个消耗道具
        if (!HasEnoughItem(illness.Config.ConsumpItemDesc.ItemID, illness.Config.ConsumpItemDesc.Count))
        {
            return false;
        }
            
        // The item is removed only after the check passes, so a failed check leaves the inventory
        // unchanged.
        RemoveItem(illness.Config.ConsumpItemDesc.ItemID, illness.Config.ConsumpItemDesc.Count);
            
        // Level 0 is below any positive max level, so the UpdateState that follows gives
        // CanDeepResearch.
        var data = new IllnessData
        {
            Id = illness.ID,
            Level = 0
        };
            
        _illnessDatas.Add(data);
        illness.BindData(data);
        GameSystemLocator.SaveDataSystem.SetDataDirty();

        for (int i = 0; i < IllnessesList.Count; i++)
        {
            IllnessesList[i].UpdateState();
        }
            
        GameEvent.Send(RDEvent.OnIllnessUnlock, illness.ID);
        return true;

    }

    public IllnessData GetIllnessData(int id)
    {
        foreach (var data in _illnessDatas)
        {
            if (data.Id == id)
            {
                return data;
            }
        }

        return null;
    }

    public int GetIllnessTotalCuredCount(IllnessProficiencyType proficiencyType)
    {
        var total = 0;
        for (int i = 0; i < IllnessesList.Count; i++)
        {
            // Each matching illness must have bound save data, because GetCuredPatientCount reads
            // it directly.
            if (IllnessesList[i].Config.IllnessType == proficiencyType)
            {
                total += IllnessesList[i].GetCuredPatientCount();
            }
        }

        return total;
    }
}
