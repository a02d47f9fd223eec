/*
 * Runs recurring events that the player accepts by watching an ad or refuses, and pays out their
 * rewards. On game start or save reload it keeps the config rows that fit the saved map. It pairs
 * each row with a CycleEventData record stored in the save under a derived ID. About once a second
 * of in-game time it checks each pair's map, neighborhood level, startup delay, cycle timer and
 * interval timer. A triggered event is marked pending and broadcast, and stays blocked until
 * ConfirmHandleEvent clears it, grants the reward if the ad played, and advances the counters and
 * timestamps. Development-project events must first pick a staff member and a skill, which the
 * claim later uses.
 */
using System;
using System.Collections.Generic;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using GameLogic;
using Sirenix.Utilities;
using UnityEngine;

/// <summary>
/// 循环事件系统
/// </summary>
[Update]
[SystemPriority(100)]
public class CycleEventSystem : GameSystem
{
    /// <summary>
    /// Holds the staff member and skill picked when a development-project event triggers;
    /// ClamEventReward reads them back at claim time instead of picking again.
    /// </summary>
    private class DevelopmentProjectData
    {
        public Staff TargetStaff;
        public Skill Skill;
    }

    
    /// <summary>
    /// 根据地图id和事件id（或组id）算出唯一事件id的偏移量
    /// 组事件额外加上GROUP_OFFSET，以区分单事件
    /// </summary>
    private const int MAP_OFFSET = 1000;
    private const int GROUP_OFFSET = 2000;
    /// <summary>
    /// Config rows that passed FilterCycleEvent for the saved map; cleared and refilled on every
    /// rebuild.
    /// </summary>
    private List<GameConfig.CycleEventConfig> _cycleEventConfigs = new List<GameConfig.CycleEventConfig>();
    /// <summary>
    /// Runtime pairs of config and save record, one per BuildCycleEventData call; each trigger pass
    /// walks this list.
    /// </summary>
    private List<CycleEventInfo> _cycleEventDatas = new List<CycleEventInfo>();
    /// <summary>
    /// Triggering adds the save record's derived ID and ConfirmHandleEvent removes it;
    /// CheckCondition rejects an event whose Id is in this set, so it cannot fire again while the
    /// player has not answered.
    /// </summary>
    private HashSet<int> _pendingHandleEventIDs = new HashSet<int>();
    /// <summary>
    /// One reused instance, so it only holds the latest staff and skill that were generated.
    /// </summary>
    private DevelopmentProjectData _developmentProjectAuxData = new DevelopmentProjectData();

    /// <summary>
    /// Seconds added up since the last trigger pass.
    /// </summary>
    private float _updateAccumulateTime;
    /// <summary>
    /// Set in OnStart; GetRealEventID and the save lookups read MapID and CycleEvents from it.
    /// </summary>
    private PlayerSaveData _saveData;
    
    /// <summary>
    /// Both members are null until a development project first generates data.
    /// </summary>
    public (Staff staff, Skill skill) DevelopmentProjectAuxData => (_developmentProjectAuxData.TargetStaff, _developmentProjectAuxData.Skill);
    
    /// <summary>
    /// The reload event runs OnStart, which also picks up the new save data before rebuilding.
    /// </summary>
    public override void Init()
    {
        GameEvent.AddEventListener(HospitalEvent.OnGameStart, OnGameStart);
        GameEvent.AddEventListener(AppEvent.OnSaveDataReload, OnStart);
    }
    
    /// <summary>
    /// Filtering must run before building, because the build walks the filtered configs.
    /// </summary>
    public override void OnStart()
    {
        _saveData = GameSystemLocator.SaveDataSystem.CurData;
        FilterCycleEvent();
        TryToBuildCycleEventData();
    }

    public override void OnUpdate()
    {
        if(SimulateDirector.Instance.WorldState != SimulateWorldState.InGame)
            return;
        // Time adds up until it passes one second; that frame runs a pass instead of adding its
        // delta, then the counter goes back to zero, so passes are a little over a second apart.
        if (_updateAccumulateTime > 1f)
        {
            TryToTriggerCycleEvent();
            _updateAccumulateTime = 0f;
            return;
        }
        _updateAccumulateTime += GameTime.DeltaTime;
    }
    
    /// <summary>
    /// 根据循环事件获取奖励数量
    /// </summary>
    /// <param name="eventConfig"></param>
    /// <returns></returns>
    public int GetRewardCount(GameConfig.CycleEventConfig eventConfig)
    {
        // Government subsidies pay the billionaire reward from the neighborhood table row for the
        // player's unlock level and current map, or 0 if there is no row; soda sales pay a fixed
        // table count; every other function type pays 0.
        switch (eventConfig.FunctionType)
        {
            case CycleEventFunction.GovernmentSubsidies:
                var playerData = GameSystemLocator.PlayerSystem;
                var levelRewardConfig = ConfigProvider.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(playerData.NeighborhoodUnlockLevel, playerData.CurMapID);
                return levelRewardConfig?.BillionaireReward ?? 0;
            case CycleEventFunction.SodaSales:
                return ConfigProvider.Instance.Tables.GameMisicTable.SodaCount;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Gold for subsidies and soda for soda sales; any other type, development projects included,
    /// gets null, and ClamEventReward handles development projects on a separate path.
    /// </summary>
    public GameConfig.ItemConfig GetRewardItemConfig(GameConfig.CycleEventConfig eventConfig)
    {
        switch (eventConfig.FunctionType)
        {
            case CycleEventFunction.GovernmentSubsidies:
                return ConfigProvider.Instance.Tables.ItemConfigTable.Get((int)ItemID.Gold);
            case CycleEventFunction.SodaSales:
                return ConfigProvider.Instance.Tables.ItemConfigTable.Get((int)ItemID.Soda);
        }

        return null;
    }
    
    /// <summary>
    /// 玩家确认处理循环事件
    /// </summary>
    /// <param name="eventConfig">循环事件配置</param>
    /// <param name="adPlayed">广告是否播放</param>
    public void ConfirmHandleEvent(GameConfig.CycleEventConfig eventConfig, bool adPlayed)
    {
        // Either way the event leaves the pending set and its timestamps move on, so it can
        // trigger again later; only a played ad grants the reward.
        if (adPlayed)
        {
            ClamEventReward(eventConfig);
        }
        else
        {
            BIReporter.OnEvent_circle_event_refuse(eventConfig.FunctionType);
        }
        _pendingHandleEventIDs.Remove(GetRealEventID(eventConfig));
        CycleEventData cycleEventData = GetCycleEventData(eventConfig);
        // GroupID 0 marks a single event; any other value shares one save record with the rest of
        // its group, because GetRealEventID builds the ID from the group.
        if (eventConfig.GroupID == 0)
        {
            ConfirmHandleSingleEvent(eventConfig,cycleEventData, adPlayed);
        }
        else
        {
            ConfirmHandleGroupEvent(eventConfig, cycleEventData, adPlayed);
        }
    }
    
    /// <summary>
    /// 领取事件奖励
    /// </summary>
    /// <param name="eventConfig"></param>
    private void ClamEventReward(GameConfig.CycleEventConfig eventConfig)
    {
        // Uses the staff and skill stored when this event triggered; nothing is picked again here.
        if (eventConfig.FunctionType == CycleEventFunction.DevelopmentProject)
        {
            //员工升阶
            _developmentProjectAuxData.TargetStaff.UpgradeRankByCycleEvent(_developmentProjectAuxData.Skill);
            BIReporter.OnEvent_circle_event_claim(eventConfig.FunctionType, _developmentProjectAuxData.TargetStaff.StaffType, _developmentProjectAuxData.TargetStaff.Rank);
        }
        else
        {
            //添加货币
            var rewardItem = GetRewardItemConfig(eventConfig);
            if (rewardItem != null)
            {
                // The currency animation runs asynchronously and is not awaited; it is bound to
                // the simulation's cancellation token.
                ProceduralAnimation.AddCurrency(rewardItem.Id, GetRewardCount(eventConfig), SimulateDirector.CancelToken).Forget();
                BIReporter.OnEvent_circle_event_claim(eventConfig.FunctionType);
            }
        }
    }
    
    /// <summary>
    /// 处理单个循环事件
    /// </summary>
    /// <param name="eventConfig">循环事件配置</param>
    /// <param name="adPlayed">广告是否播放</param>
    private void ConfirmHandleSingleEvent(GameConfig.CycleEventConfig eventConfig, CycleEventData cycleEventData, bool adPlayed)
    {
        // Timestamps move even on a refusal, so the wait starts over either way; only an accepted
        // ad counts toward the per-cycle limit.
        UpdateEventTimestamps(eventConfig, cycleEventData);

        if (!adPlayed)
        {
            return;
        }
        // Example: with TimesWithinCycle 3, the third accepted event sets the count back to 0 and
        // restarts the cycle clock, so TryToTriggerEvent then waits a full CycleTime.
        cycleEventData.TriggeredTimes++;
        if (cycleEventData.TriggeredTimes >= eventConfig.TimesWithinCycle)
        {
            cycleEventData.TriggeredTimes = 0;
            cycleEventData.EnterCycleTime = TimeUtil.GetCurrentTimestampInSeconds();
        }
    }
    
    /// <summary>
    /// 处理组循环事件
    /// </summary>
    /// <param name="eventConfig"></param>
    /// <param name="adPlayed"></param>
    private void ConfirmHandleGroupEvent(GameConfig.CycleEventConfig eventConfig, CycleEventData cycleEventData, bool adPlayed)
    {
        UpdateEventTimestamps(eventConfig, cycleEventData);

        if (!adPlayed)
        {
            return;
        }
        // With ShareTimesLimit, every config in the group counts against one shared
        // TriggeredTimes; without it, each config id keeps its own count in UniqueTriggeredTimes.
        if (eventConfig.ShareTimesLimit)
        {
            cycleEventData.TriggeredTimes++;
            cycleEventData.LastedTriggerTimeInCycle = TimeUtil.GetCurrentTimestampInSeconds();
            // As for single events, the shared counter is reset when the cycle restarts.
            if (cycleEventData.TriggeredTimes >= eventConfig.TimesWithinCycle)
            {
                cycleEventData.TriggeredTimes = 0;
                cycleEventData.EnterCycleTime = TimeUtil.GetCurrentTimestampInSeconds();
            }
        }
        else
        {
            // A first claim stores 0 and then overwrites it with the new count, since value starts
            // at 0 when the key is absent.
            if (!cycleEventData.UniqueTriggeredTimes.TryGetValue(eventConfig.Id, out var value))
            {
                cycleEventData.UniqueTriggeredTimes.Add(eventConfig.Id, 0);
            }

            value++;
            // A config that reaches its per-cycle count resets it and restarts the group's cycle.
            if (value >= eventConfig.TimesWithinCycle)
            {
                value = 0;
                cycleEventData.EnterCycleTime = TimeUtil.GetCurrentTimestampInSeconds();
            }
            cycleEventData.UniqueTriggeredTimes[eventConfig.Id] = value;
        }
    }

    /// <summary>
    /// 更新事件时间戳
    /// </summary>
    /// <param name="eventConfig"></param>
    /// <param name="cycleEventData"></param>
    private void UpdateEventTimestamps(GameConfig.CycleEventConfig eventConfig, CycleEventData cycleEventData)
    {
        //若单个循环事件内最大触发次数为0，表示该循环事件只触发一次，那么在判断该事件后，需要刷新CD时间
        if (eventConfig.TimesWithinCycle == 0)
        {
            cycleEventData.EnterCycleTime = TimeUtil.GetCurrentTimestampInSeconds();
        }
        else
        {
            // Repeating events only move the in-cycle timestamp, which TryToTriggerEvent checks
            // against IntervalWithinCycle.
            cycleEventData.LastedTriggerTimeInCycle = TimeUtil.GetCurrentTimestampInSeconds();
        }
    }
    
    /// <summary>
    /// 尝试触发循环事件
    /// </summary>
    private void TryToTriggerCycleEvent()
    {
        // A trigger only queues the event and sends a notification, so several events can fire in
        // one pass.
        for (int i = 0; i < _cycleEventDatas.Count; i++)
        {
            TryToTriggerEvent(_cycleEventDatas[i]);
        }
    }
    
    /// <summary>
    /// 尝试触发循环事件
    /// </summary>
    /// <param name="eventInfo"></param>
    private void TryToTriggerEvent(CycleEventInfo eventInfo)
    {
        if (!CheckCondition(eventInfo))
        {
            return;
        }

        // Timestamps are in seconds, and elapsed time counts from the start of the current cycle.
        var curTimestamp = TimeUtil.GetCurrentTimestampInSeconds();
        var timeElapsedSinceCycleStart = curTimestamp - eventInfo.Data.EnterCycleTime;

        // One-shot events (TimesWithinCycle 0) fire once CycleTime has passed, with no startup
        // delay, interval check or auxiliary data, and their notification carries the whole info
        // object.
        if (eventInfo.Config.TimesWithinCycle == 0)
        {
            if (timeElapsedSinceCycleStart > eventInfo.Config.CycleTime)
            {
                _pendingHandleEventIDs.Add(eventInfo.Data.Id);
                GameEvent.Send(ADEvent.CycleEventTriggered, eventInfo);
            }

            return;
        }
        
        // Repeating events need the cycle wait and the post-launch delay set in CheckCondition to
        // have both passed. Example: CycleTime 600, cycle entered at 1000, now 1700: 700 is more
        // than 600, so this gate passes.
        if (timeElapsedSinceCycleStart > eventInfo.Config.CycleTime && eventInfo.StartupDelayTime < GameTime.RealtimeSinceStartup)
        {
            // A new trigger inside the cycle waits IntervalWithinCycle seconds after the last one;
            // for example, a last trigger at 1650 with interval 120 blocks until 1770.
            if (eventInfo.Config.TimesWithinCycle != 0 &&
                curTimestamp - eventInfo.Data.LastedTriggerTimeInCycle <eventInfo.Config.IntervalWithinCycle)
                        return;

            // When no auxiliary data can be made, the event is not shown, but its timestamps move
            // on so the next try waits again instead of running every pass.
            if (TryToGenerateAuxData(eventInfo))
            {
                _pendingHandleEventIDs.Add(eventInfo.Data.Id);
                GameEvent.Send(ADEvent.CycleEventTriggered, eventInfo.Config);
            }
            else
            {
                UpdateEventTimestamps(eventInfo.Config, eventInfo.Data);
            }
        }
    }

    /// <summary>
    /// Only development projects need auxiliary data; every other type succeeds at once.
    /// </summary>
    private bool TryToGenerateAuxData(CycleEventInfo cycleEventInfo)
    {
        if (cycleEventInfo.Config.FunctionType != CycleEventFunction.DevelopmentProject)
        {
            return true;
        }

        return GenerateDataForDevelopmentProject(cycleEventInfo);
    }

    /// <summary>
    /// Every attempt counts toward pity, even one that ends with no target. Example: with
    /// PurplePityTimes 5, the fifth attempt resets the counter and asks for a purple staff member;
    /// the others ask for blue.
    /// </summary>
    private bool GenerateDataForDevelopmentProject(CycleEventInfo cycleEventInfo)
    {
        //累计保底次数
        cycleEventInfo.Data.PityAccumulate++;
        var guarantee = false;
        if (cycleEventInfo.Data.PityAccumulate >= cycleEventInfo.Config.PurplePityTimes)
        {
            cycleEventInfo.Data.PityAccumulate = 0;
            guarantee = true;
        }

        var staff = GetRandomStaffByRank(guarantee);
        if (staff == null)
        {
            return false;
        }
        
        //最高品阶无法升级，直接退出
        if (staff.Rank == RankType.Orange)
        {
            return false;
        }
        // The staff member is stored before the skill lookup because GetRandomSkill reads
        // TargetStaff; if no skill is found, the staff member stays stored but the method returns
        // false.
        _developmentProjectAuxData.TargetStaff = staff;
        var skill = GetRandomSkill();
        if (skill == null)
        {
            return false;
        }
        _developmentProjectAuxData.Skill = skill;
        return true;
    }

    private Staff GetRandomStaffByRank(bool pity)
    {
        var playerSystem = GameSystemLocator.PlayerSystem;
        // On map 1, before the staff-development guide is complete, this returns the first staff
        // member of a fixed zone, whatever the pity state.
        if (playerSystem.CurMapID == 1 && !GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.StaffDevelopment))
        {
            var zoneData = SimulateDirector.Instance.GetZoneById(401101);
            return zoneData.Staff[0];
        }
        // Pity asks for purple, otherwise blue; an empty blue list falls back to purple.
        var staffRankType = pity ? RankType.Purple : RankType.Blue;
        var staffs = SimulateDirector.Instance.GetStaffListByRank(staffRankType);
        if (staffs.Count == 0 && staffRankType == RankType.Blue)
        {
            //没有蓝色员工时从紫色员工中选取
            staffs = SimulateDirector.Instance.GetStaffListByRank(RankType.Purple);
        }
        // An empty blue list falls back to purple; if that is also empty there is no staff to pick.
        if (staffs.Count == 0)
        {
            return null;
        }

        return staffs.GetRandomItem();
    }

    private Skill GetRandomSkill()
    {
        // The selector comes from a memory pool and is released on both return paths that follow.
        var selector = MemoryPool.Acquire<RandomWeightSelector>();
        // The skill pool is looked up by the staff type's pool ID and the current map; with no
        // pool there is no skill.
        var staffTypeInfoConfig = ConfigProvider.Instance.Tables.StaffTypeInfoTable.Get(_developmentProjectAuxData.TargetStaff.StaffType);
        var skillPoolConfig = ConfigProvider.Instance.Tables.SkillPoolTable.Get(staffTypeInfoConfig.SkillPoolID,GameSystemLocator.PlayerSystem.CurMapID);
        if (skillPoolConfig == null)
        {
            return null;
        }
        foreach (var skillWeight in skillPoolConfig.SkillWeight)
        {
            // A candidate is skipped if the staff member already owns it, or owns a skill with the
            // same skill type and attribute type.
            var skill = GameSystemLocator.SkillResearchSystem.GetSkill(skillWeight.Value);
            if (skill != null)
            {
                bool needAdd = true;
                //过滤掉已经拥有的技能
                foreach (var ownedSkill in _developmentProjectAuxData.TargetStaff.Skills)
                {
                    if (ownedSkill == skill)
                    {
                        needAdd = false;
                        break;
                    }

                    if (ownedSkill.Config.SkillType == skill.Config.SkillType && ownedSkill.Config.AttrType == skill.Config.AttrType)
                    {
                        needAdd = false;
                        break;
                    }
                }
                if(needAdd)
                    selector.Add(skillWeight.Weight, skillWeight.Value);
            }
        }
        if (selector.ItemCount == 0)
        {
            MemoryPool.Release(selector);
            return null;
        }
        // SelectOne returns one of the added values, which is turned back into a Skill through the
        // research system.
        var selected = selector.SelectOne();
        MemoryPool.Release(selector);
        return GameSystemLocator.SkillResearchSystem.GetSkill(selected);
    }

    /// <summary>
    /// 获取本地循环事件数据
    /// </summary>
    /// <param name="eventConfig"></param>
    /// <returns></returns>
    private CycleEventData GetCycleEventData(GameConfig.CycleEventConfig eventConfig)
    {
        // Returns null when the save has no record under the derived ID.
        if (_saveData.CycleEvents.TryGetValue(GetRealEventID(eventConfig), out var data))
        {
            return data;
        }
        return null;
    }

    /// <summary>
    /// 筛选本地地图可触发的循环事件
    /// </summary>
    private void FilterCycleEvent()
    {
        // Clearing the pending IDs on rebuild lets events that were waiting for the player trigger
        // again.
        _cycleEventConfigs.Clear();
        _pendingHandleEventIDs.Clear();
        _cycleEventDatas.Clear();
        var cycleEvents = ConfigProvider.Instance.Tables.CycleEventTable.DataList;
        for (int i = 0; i < cycleEvents.Count; i++)
        {
            var cycleEvent = cycleEvents[i];
            // Rows whose EnableMap is above the saved map are skipped. An empty BelongToMap means
            // the event applies on any map; otherwise the saved map must be listed.
            if (cycleEvent.EnableMap > _saveData.MapID)
            {
                continue;
            }
            if (cycleEvent.BelongToMap.Count == 0)
            {
                _cycleEventConfigs.Add(cycleEvent);
            }
            else if (cycleEvent.BelongToMap.Contains(_saveData.MapID))
            {
                _cycleEventConfigs.Add(cycleEvent);
            }
        }
    }

    private void TryToBuildCycleEventData()
    {
        // Turns each filtered config into runtime entries backed by save records.
        for (int i = 0; i < _cycleEventConfigs.Count; i++)
        {
            var eventConfig = _cycleEventConfigs[i];
            if (eventConfig.BelongToMap.Count == 0)
            {
                BuildCycleEventData(eventConfig);
            }
            else
            {
                for (int j = 0; j < eventConfig.BelongToMap.Count; j++)
                {
                    BuildCycleEventData(eventConfig);
                }
            }
        }
    }

    /// <summary>
    /// 检测当前事件是否满足触发条件
    /// </summary>
    /// <param name="eventInfo"></param>
    /// <returns></returns>
    private bool CheckCondition(CycleEventInfo eventInfo)
    {
        // Events waiting for the player are rejected first. After that the current map must be at
        // least EnableMap and, when DisableMap is not 0, at most DisableMap.
        if (_pendingHandleEventIDs.Contains(eventInfo.Id))
        {
            return false;
        }
        var curMapID = GameSystemLocator.PlayerSystem.CurMapID;
        if (curMapID < eventInfo.Config.EnableMap)
            return false;
        
        if(eventInfo.Config.DisableMap != 0 && curMapID > eventInfo.Config.DisableMap)
            return false;
        
        var curNeighborHoodLevel = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        // On the enabling map the neighborhood level must fall between the enable and disable
        // levels, both included; for example, levels 2 to 5 accept 2 and 5 and reject 6.
        if (curMapID == eventInfo.Config.EnableMap)
        {
            if (curNeighborHoodLevel < eventInfo.Config.EnableNeighborhoodLevel || curNeighborHoodLevel > eventInfo.Config.DisableNeighborhoodLevel)
            {
                return false;
            }
        }

        if (curMapID > eventInfo.Config.EnableMap && eventInfo.Config.DisableMap != 0)
        {
            // On later maps only the disable level applies, inclusive.
            if (curNeighborHoodLevel > eventInfo.Config.DisableNeighborhoodLevel)
            {
                return false;
            }
        }
        
        // The first time an event passes, its startup delay is fixed at the current realtime plus
        // TimeSinceAppStartup, cut to an int. Example: realtime 30.7 and config 60 give 90.
        if (!eventInfo.ResetDelayTime)
        {
            eventInfo.ResetDelayTime = true;
            eventInfo.StartupDelayTime = (int)(GameTime.RealtimeSinceStartup + eventInfo.Config.TimeSinceAppStartup);
        }
        return true;
    }

    /// <summary>
    /// Returns the record already in the save, or creates and stores a new one, so counters and
    /// timestamps survive rebuilds and reloads.
    /// </summary>
    private CycleEventData TryToAddCycleEventData(int id)
    {
        if (_saveData.CycleEvents.TryGetValue(id, out var data))
        {
            return data;
        }
        data = new CycleEventData();
        data.Id = id;
        _saveData.CycleEvents.TryAdd(id, data);
        return data;
    }

    private void BuildCycleEventData(GameConfig.CycleEventConfig eventConfig)
    {
        var eventData = TryToAddCycleEventData(GetRealEventID(eventConfig));
        var data = new CycleEventInfo();
        data.Config = eventConfig;
        data.Data = eventData;
        _cycleEventDatas.Add(data);
    }

    /// <summary>
    /// Example with saved map 3: single event Id 5 gives 5 without a map list and 3005 with one;
    /// group 7 gives 2007 without a map list and 5007 with one.
    /// </summary>
    private int GetRealEventID(GameConfig.CycleEventConfig config)
    {
        //如果CycleEventConfig表里GroupID为0，则认为是单事件
        if (config.GroupID == 0)
        {
            if (config.BelongToMap.Count == 0)
            {
                return config.Id;
            }
            return config.Id + (_saveData.MapID * MAP_OFFSET);
        }
        //如果CycleEventConfig表里GroupID不为0，则认为是组事件
        if (config.BelongToMap.Count == 0)
        {
            return config.GroupID + GROUP_OFFSET;
        }
        return config.GroupID + (_saveData.MapID * MAP_OFFSET) + GROUP_OFFSET;
    }
    
    /// <summary>
    /// Rebuilds the lists on game start without refreshing _saveData, which only OnStart sets.
    /// </summary>
    private void OnGameStart()
    {
        FilterCycleEvent();
        TryToBuildCycleEventData();
    }
}
