/*
 * Tracks main-mission progress for the current map and pays out mission rewards. Init binds
 * _missionData to the current map's mission record in the save data and subscribes handlers to
 * gameplay events. Each handler walks every unclaimed MissionState, looks up its MissionConfig,
 * and raises Value when the event matches the condition's parameters. After an update,
 * CheckMissionLineProgress asks IsMissionCompleted whether a mission heading one of the three
 * mission lines has met its target, and if so it sends OnMissionComplete. ClaimMissionReward marks
 * a completed mission claimed, can grant its first reward, and moves whichever line held it on to
 * the configured next mission. Progress and claims are written to the save-data record, so
 * _missionData must be rebound whenever the save reloads or the map changes.
 */
using System;
using AlkaidEngine;
using GameConfig;
using UnityEngine;

[SystemPriority(100)]
public class MissionSystem : GameSystem
{
    /// <summary>
    /// Mission record taken from the save data's LevelDatas entry for the current map. Every
    /// progress and claim change is written to it, and it is replaced on a map change or a save
    /// reload.
    /// </summary>
    MissionModuleData _missionData;
    /// <summary>
    /// Total number of level missions, read from config. It stays 0 until the game world reports
    /// ready, so GetLevelChallengeProgress returns a total of 0 before that.
    /// </summary>
    int _levelMissionCount = 0;

    /// <summary>
    /// IDs of the missions heading the three mission lines. IsMissionCompleted(int) never reports
    /// an ID of 0 as complete.
    /// </summary>
    public int MissionLine1ID => _missionData.MissionLine1ID;
    public int MissionLine2ID => _missionData.MissionLine2ID;
    public int MissionLine3ID => _missionData.MissionLine3ID;
    /// <summary>
    /// This line is kept apart from the other three. CheckMissionLineProgress and
    /// HasAnyCompleteMissionLine ignore it. Claiming its mission raises MissionLevelExp, and the
    /// trait-cure handlers notify it through OnLevelMissionUpdate.
    /// </summary>
    public int LevelMissionLineID => _missionData.LevelMissionLine;
    public int LevelMissionCount => _levelMissionCount;

    public override void Init()
    {
        // The save data's MapID selects the LevelDatas entry, so the save must already be loaded
        // when Init runs.
        int curLevel = GameSystemLocator.SaveDataSystem.CurData.MapID;
        _missionData = GameSystemLocator.SaveDataSystem.CurData.LevelDatas[curLevel].MissionData;

        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
        GameEvent.AddEventListener(AppEvent.GameWorldReady, OnGameWorldReady);

        GameEvent.AddEventListener<int, int>(ItemEvent.OnItemAdd, OnItemAdd);
        GameEvent.AddEventListener<Facility>(FacilityEvent.OnFacilityBuilt, OnFacilityBuilt);
        GameEvent.AddEventListener<Facility>(FacilityEvent.OnFacilityUpgrade, OnFacilityUpgrade);
        GameEvent.AddEventListener<int>(ZoneEvent.OnZoneUpgrade, OnZoneUpgrade);
        GameEvent.AddEventListener<int>(ZoneEvent.OnZoneRibbonCutting, OnZoneBuildComplete);
        GameEvent.AddEventListener<Staff>(StaffEvent.OnStaffRecruit, OnStaffRecruit);
        GameEvent.AddEventListener<Staff>(StaffEvent.OnStaffPromote, OnStaffPromote);
        GameEvent.AddEventListener<Staff>(StaffEvent.OnStaffTraining, OnStaffTraining);
        GameEvent.AddEventListener<Patient>(HospitalEvent.OnPositiveAppraisalAdd, OnPositiveAppraisalAdd);
        // Three OnPatientCure overloads listen on the same event id with different argument types.
        // A sender may pass a Patient, a count, or an illness id plus a count, and each shape
        // reaches its own overload.
        GameEvent.AddEventListener<Patient>(PatientEvent.OnPatientCure, OnPatientCure);
        GameEvent.AddEventListener<int>(PatientEvent.OnPatientCure, OnPatientCure);
        GameEvent.AddEventListener<int, int>(PatientEvent.OnPatientCure, OnPatientCure);
        GameEvent.AddEventListener(RDEvent.PlayMiniGames, OnPlayMiniGames);
        GameEvent.AddEventListener<int>(RDEvent.DeepResearchDisease, OnDeepResearchDisease);

        GameEvent.AddEventListener<int>(RDEvent.OnIllnessUnlock, OnIllnessUnlock);

        GameEvent.AddEventListener(ADEvent.OnWatchGovernmentSubsidyAD, OnWatchGovernmentSubsidyAD);

        GameEvent.AddEventListener(AppEvent.OnSaveDataReload, OnSaveDataReload);
    }

    void OnSaveDataReload()
    {
        // Rebinds to the reloaded save's mission record for its current map. Without this,
        // progress would keep going to the record held before the reload.
        int curLevel = GameSystemLocator.SaveDataSystem.CurData.MapID;
        _missionData = GameSystemLocator.SaveDataSystem.CurData.LevelDatas[curLevel].MissionData;
    }

    void OnWillChangeMap(int mapID)
    {
        // Switches to the target map's record when the change is announced. It indexes with the
        // incoming mapID rather than the save's MapID, so events after the switch count toward the
        // new map.
        _missionData = GameSystemLocator.SaveDataSystem.CurData.LevelDatas[mapID].MissionData;
    }

    void OnGameWorldReady()
    {
        _levelMissionCount = ConfigQueryHelp.GetLevelMissionCount();
    }

    /// <summary>
    /// Linear search over MainMissions by id. It returns null when the mission is not in the
    /// current map's list, and unlike the Find-based lookups below it does not log.
    /// </summary>
    public MissionState GetMissionStateByID(int missionID)
    {
        for (int i = 0; i < _missionData.MainMissions.Count; i++)
        {
            if (_missionData.MainMissions[i].Id == missionID)
                return _missionData.MainMissions[i];
        }

        return null;
    }

    public (int, int) GetLevelChallengeProgress()
    {
        // Returns (claimed level missions, total level missions), where MissionLevelExp rises by
        // one per level-line claim in ClaimMissionReward. Example: after 2 of 5 configured level
        // missions are claimed, it returns (2, 5).
        return (_missionData.MissionLevelExp, _levelMissionCount);
    }

    /// <summary>
    /// True if any of the three lines is headed by a mission that is complete and unclaimed. Lines
    /// are checked in order 1, 2, 3, stopping at the first hit. The level mission line is not
    /// checked.
    /// </summary>
    public bool HasAnyCompleteMissionLine()
    {
        if (IsMissionCompleted(_missionData.MissionLine1ID))
            return true;
        if (IsMissionCompleted(_missionData.MissionLine2ID))
            return true;
        if (IsMissionCompleted(_missionData.MissionLine3ID))
            return true;
        return false;
    }

    /// <summary>
    /// 领取任务奖励
    /// </summary>
    /// <param name="missionID">领取奖励的任务ID</param>
    /// <param name="rewardDouble">是否领取双倍奖励</param>
    /// <param name="giveDirectly">领取的奖励，是否直接给予 (the views add it themselves with their reward animation)</param>
    public void ClaimMissionReward(int missionID, bool rewardDouble = false, bool giveDirectly = false)
    {
        // Config is keyed by mission id and the player's current map, the same key
        // IsMissionCompleted(MissionState) uses.
        int curMapID = GameSystemLocator.PlayerSystem.CurMapID;
        MissionState missionState = _missionData.MainMissions.Find(m => m.Id == missionID);
        if (missionState == null)
        {
            Log.Error("ClaimMissionReward missionID not found {0}", missionID);
            return;
        }

        // An incomplete mission returns silently, while the missing and already-claimed cases log
        // an error.
        if (!IsMissionCompleted(missionState))
        {
            return;
        }

        if (missionState.Claimed)
        {
            Log.Error("ClaimMissionReward missionID {0} already claimed", missionID);
            return;
        }

        var config = GameBase.Singleton<ConfigProvider>.Instance.Tables.MissionTable.Get(missionID, curMapID);

        // Only the first reward entry is read, so any further entries in Rewards are not granted
        // here.
        GameConfig.ItemRewardInfo rewardData = config.Rewards[0];

        // When giveDirectly is false nothing is granted here, and only the claim bookkeeping below
        // runs.
        if (giveDirectly)
        {
            //如果是医院球领取,直接给
            if (rewardData.ItemID == 3)
            {
                // The hospital-exp reward ignores rewardDouble and is always added at its
                // configured Count, followed by an immediate level-up attempt.
                GameSystemLocator.PlayerSystem.AddExpToHospital(rewardData.Count);
                GameSystemLocator.PlayerSystem.TryToLevelUpHospital();
            }
            else
            {
                int rewardCount = rewardData.Count;
                // Example: a Count of 50 gives 100 with rewardDouble, otherwise 50.
                rewardCount = rewardDouble ? rewardCount * 2 : rewardCount;
                GameSystemLocator.PlayerSystem.AddItem(rewardData.ItemID, rewardCount);
            }
        }

        // The mission is marked claimed before its line advances. From here on
        // IsMissionCompleted(int) reports it as not complete, and every event handler skips it.
        missionState.Claimed = true;

        // Each claim of the level line's current mission adds one to the progress returned by
        // GetLevelChallengeProgress.
        if (_missionData.LevelMissionLine == missionID)
            _missionData.MissionLevelExp += 1;

        // A Next of 0 leaves the line on the claimed mission, and IsMissionCompleted(int) then
        // returns false for it. Only the first line found holding the id is advanced, checked in
        // order 1, 2, 3, then the level line.
        if (config.Next != 0)
        {
            //任务链更新
            if (_missionData.MissionLine1ID == missionID)
            {
                _missionData.MissionLine1ID = config.Next;
            }
            else if (_missionData.MissionLine2ID == missionID)
            {
                _missionData.MissionLine2ID = config.Next;
            }
            else if (_missionData.MissionLine3ID == missionID)
            {
                _missionData.MissionLine3ID = config.Next;
            }
            else if (_missionData.LevelMissionLine == missionID)
            {
                _missionData.LevelMissionLine = config.Next;
            }
        }

        // Marks the save dirty only after every change to the mission record. It then notifies
        // listeners and passes the claimed mission's config to BIReporter.
        GameSystemLocator.SaveDataSystem.SetDataDirty();

        GameEvent.Send(MissionEvent.OnMissionClaimed);

        BIReporter.OnEvent_mission_complete(config);
    }


    /// <summary>
    /// 获取某个任务是否完成
    /// </summary>
    public bool IsMissionCompleted(int missionID)
    {
        // An id of 0 returns false without a lookup or a log.
        if (missionID == 0)
            return false;
        MissionState mainMissionState = _missionData.MainMissions.Find(m => m.Id == missionID);
        if (mainMissionState == null)
        {
            Log.Error("IsMissionCompleted missionID not found {0}", missionID);
            return false;
        }

        // A claimed mission counts as not complete, so callers see only missions still waiting to
        // be claimed.
        if (mainMissionState.Claimed)
        {
            return false;
        }

        return IsMissionCompleted(mainMissionState);
    }

    /// <summary>
    /// Checks the progress counter only and does not look at Claimed; the int overload and the
    /// handlers filter claimed missions. The config's Level must not exceed the player's
    /// NeighborhoodUnlockLevel, so a mission with a full counter stays incomplete until that level
    /// is reached.
    /// </summary>
    public bool IsMissionCompleted(MissionState missionData)
    {
        int curMapID = GameSystemLocator.PlayerSystem.CurMapID;

        //获取任务配置
        MissionConfig config = GameBase.Singleton<ConfigProvider>.Instance.Tables.MissionTable.Get(missionData.Id, curMapID);

        if (config.Level > GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel)
            return false;

        // Which param holds the target differs by condition, because the handlers use the lower
        // params as filters. Example: for UpgradeNFacilitiesOfTypeInZoneIDToLevelM, Param1 is the
        // zone, Param2 the facility type, Param3 the level and Param4 the count, so a Value of 3
        // against a Param4 of 5 returns false.
        switch (config.Condition)
        {
            case MissionConditionType.UpgradeFacilitiesNTimes:
            case MissionConditionType.TrainStaffNTimes:
            case MissionConditionType.PlayPathologyMinigameNTimes:
            case MissionConditionType.ResearchDiseaseNTimes:
            case MissionConditionType.ApplyForGovernmentSubsidiesNTimes:
                // The handlers clamp these counters to Param1, so Value never passes the target.
                return missionData.Value >= config.Param1;
            // Value counts each build and each upgrade of the facility whose id is Param1,
            // compared with Param2.
            case MissionConditionType.UpgradeSpecificFacilityToLevelN:
                return missionData.Value >= config.Param2;
            // Met by the first ribbon cutting of zone instance Param1.
            case MissionConditionType.BuildSpecificZoneID:
                return missionData.Value > 0;
            // Counts the zone's ribbon cutting plus each later upgrade of it. Example: a ribbon
            // cutting then two upgrades gives 3, which meets a Param2 of 3.
            case MissionConditionType.UpgradeSpecificZoneToRankN:
                return missionData.Value >= config.Param2;
            case MissionConditionType.UpgradeNFacilitiesOfTypeInZoneIDToLevelM:
                return missionData.Value >= config.Param4;
            case MissionConditionType.ConstructNSpecificTypeZones:
                return missionData.Value >= config.Param3;
            case MissionConditionType.ConstructNSpecificTypeZonesToLevelM:
                return missionData.Value >= config.Param3;
            case MissionConditionType.UpgradeNFacilitiesOfType:
                return missionData.Value >= config.Param2;
            case MissionConditionType.RecruitmentNSpecificTypeStaffsInZoneID:
                return missionData.Value >= config.Param3;
            case MissionConditionType.TrainingSpecificTypeStaffToLevelMInZoneID:
                return missionData.Value >= config.Param3;
            case MissionConditionType.UpgradeNFacilitiesOfTypeToLevelM:
                return missionData.Value >= config.Param3;
            case MissionConditionType.PromoteNStaffToLevelMInZoneID:
                return missionData.Value >= config.Param4;
            case MissionConditionType.PromoteNEmployeesOfTypeToLevelM:
                return missionData.Value >= config.Param3;
            // Met once disease Param1 is unlocked.
            case MissionConditionType.ResearchUnlockSpecificDisease:
                return missionData.Value > 0;
            case MissionConditionType.ResearchUnlockNDiseases:
                return missionData.Value >= config.Param1;
            case MissionConditionType.DeepResearchNDiseasesToLevelM:
                return missionData.Value >= config.Param2;
            case MissionConditionType.CureNPatientsAccumulatively:
                return missionData.Value >= config.Param1;
            case MissionConditionType.CureNPatientsWithSpecificTraitAccumulatively:
                return missionData.Value >= config.Param2;
            case MissionConditionType.AccumulateNPositiveReviews:
                return missionData.Value >= config.Param1;
            case MissionConditionType.AccumulateNSpecificTypeItems:
                return missionData.Value >= config.Param2;
            case MissionConditionType.UpgradeNFacilitiesInZoneIDToLevelM:
                return missionData.Value >= config.Param3;
            case MissionConditionType.UpgradeNFacilitiesInZoneID:
                return missionData.Value >= config.Param2;
            case MissionConditionType.AccumulateNPositiveReviewsWithSpecificDisease:
                return missionData.Value >= config.Param2;
            case MissionConditionType.EarnMoreThanNDollor:
                return missionData.Value >= config.Param1;
        }

        // Condition types not listed here are never complete.
        return false;
    }


    void CheckMissionLineProgress(MissionState missionState)
    {
        //模拟器未初始化完成那么退出
        if (GameBase.Singleton<SimulateDirector>.Instance.WorldState != SimulateWorldState.InGame)
            return;

        //判断 任务ID 是否匹配
        if (missionState.Id == MissionLine1ID 
            || missionState.Id == MissionLine2ID 
            || missionState.Id == MissionLine3ID)
        {
            if (IsMissionCompleted(missionState))
            {
                GameEvent.Send(MissionEvent.OnMissionComplete, missionState.Id);
            }
        }
    }

    /// <summary>
    /// 检查任务是否为主线任务
    /// </summary>
    bool IsMissionInActive(int missionID)
    {
        //判断 任务ID 是否匹配
        if (missionID == MissionLine1ID
            || missionID == MissionLine2ID
            || missionID == MissionLine3ID)
        {
            // This is the same three-line test CheckMissionLineProgress uses. The level mission
            // line is not included.
            return true;
        }

        return false;
    }

    //道具获取
    void OnItemAdd(int itemID, int itemCount)
    {
        // Removals and zero-count changes count toward no mission.
        if(itemCount <= 0)
            return;

        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;
            
            MissionConfig missionConfig = GetMissionConfig(missionState.Id);
            
            // Unlike the other handlers, the default case here skips the mission, so only the two
            // item conditions are rechecked after an item add.
            switch (missionConfig.Condition)
            {
                // Adds the full count for the item id in Param1, toward Param2. This counter is
                // not clamped.
                case MissionConditionType.AccumulateNSpecificTypeItems:
                    if(missionConfig.Param1 != itemID)
                        continue;
                    break;
                // Every positive item add counts, whatever its item id, but only while the mission
                // heads one of the three lines. Amounts gained before the mission becomes active
                // are not counted.
                case MissionConditionType.EarnMoreThanNDollor:
                    if (!IsMissionInActive(missionConfig.Id))
                        continue;
                    break;
                default:
                    continue;
            }

            missionState.Value += itemCount;
                CheckMissionLineProgress(missionState);
        }
    }
    
    /// <summary>
    /// Handles newly built facilities. For the ToLevelM conditions, a build counts only when the
    /// target level is 1 and the new facility is at that level; targets above 1 are counted in
    /// OnFacilityUpgrade instead. Example: with Param3 of 1, a new level-1 facility of type Param2
    /// in zone Param1 adds one.
    /// </summary>
    void OnFacilityBuilt(Facility facility)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;

            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                case MissionConditionType.UpgradeNFacilitiesOfTypeInZoneIDToLevelM:
                    if (facility.Zone .Id != missionConfig.Param1) 
                        continue;
                    if (facility.FacilityBaseInfoConfig.FacilityType != (FacilityType)missionConfig.Param2)
                        continue;
                    if (missionConfig.Param3 != 1)
                        continue;
                    if (facility.Level != missionConfig.Param3)
                        continue;

                    missionState.Value += 1;
                    break;
                case MissionConditionType.UpgradeNFacilitiesOfTypeToLevelM:
                    if (facility.FacilityBaseInfoConfig.FacilityType != (FacilityType)missionConfig.Param1)
                        continue;
                    if(missionConfig.Param2 != 1)
                        continue;
                    if (facility.Level != missionConfig.Param2)
                        continue;
                    
                    missionState.Value += 1;
                    break;
                // Every built facility of type Param1 adds one toward Param2. Upgrades do not
                // count here.
                case MissionConditionType.UpgradeNFacilitiesOfType:
                    if (facility.FacilityBaseInfoConfig.FacilityType != (FacilityType)missionConfig.Param1)
                        continue;
                    
                    missionState.Value += 1;
                    break;
                // Every facility built in zone Param1 adds one toward Param2. Upgrades do not
                // count.
                case MissionConditionType.UpgradeNFacilitiesInZoneID:
                    if (facility.Zone.Id != missionConfig.Param1)
                        continue;
                    
                    missionState.Value += 1;
                    break;
                case MissionConditionType.UpgradeSpecificFacilityToLevelN:
                    if (missionConfig.Param1 == facility.Id)
                        missionState.Value += 1;
                    break;
                // These conditions are listed but not counted on a build. The mission still falls
                // through to the completion check.
                case MissionConditionType.UpgradeNFacilitiesInZoneIDToLevelM:
                case MissionConditionType.ConstructNSpecificTypeZones:
                case MissionConditionType.ConstructNSpecificTypeZonesToLevelM:
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }

    void OnFacilityUpgrade(Facility facility)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;

            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                // Counts every facility upgrade of any kind, capped at Param1.
                case MissionConditionType.UpgradeFacilitiesNTimes:
                    missionState.Value += 1;
                    missionState.Value = Mathf.Min(missionState.Value, missionConfig.Param1);
                    break;
                case MissionConditionType.UpgradeSpecificFacilityToLevelN:
                    if (missionConfig.Param1 == facility.Id)
                        missionState.Value += 1;
                    break;
                // Mirrors the build case. Level-1 targets are skipped because a build already
                // counted them, and only an upgrade that lands exactly on level Param3 adds one.
                case MissionConditionType.UpgradeNFacilitiesOfTypeInZoneIDToLevelM:
                    if (facility.Zone.Id != missionConfig.Param1)
                        continue;
                    if (facility.FacilityBaseInfoConfig.FacilityType != (FacilityType)missionConfig.Param2)
                        continue;
                    if (missionConfig.Param3 == 1)
                        continue;
                    if (facility.Level != missionConfig.Param3)
                        continue;
                    
                    missionState.Value += 1;
                    break;
                // Here the facility's own level 1 is skipped rather than the target. An upgrade
                // that lands exactly on level Param2 adds one toward Param3.
                case MissionConditionType.UpgradeNFacilitiesOfTypeToLevelM:
                    if (facility.FacilityBaseInfoConfig.FacilityType != (FacilityType)missionConfig.Param1)
                        continue;
                    if (facility.Level == 1)
                        continue;
                    if (facility.Level != missionConfig.Param2)
                        continue;

                    missionState.Value += 1;
                    break;
                // Counted on upgrades only. Any facility in zone Param1 that reaches exactly level
                // Param2 adds one toward Param3, with no type filter.
                case MissionConditionType.UpgradeNFacilitiesInZoneIDToLevelM:
                    if (facility.Zone.Id != missionConfig.Param1)
                        continue;
                    if (facility.Level != missionConfig.Param2)
                        continue;
                    
                    missionState.Value += 1;
                    break;
                // These zone conditions are listed but counted by the zone handlers.
                case MissionConditionType.BuildSpecificZoneID:
                case MissionConditionType.UpgradeSpecificZoneToRankN:
                    break;
            }
            
            CheckMissionLineProgress(missionState);
        }
    }

    void OnZoneUpgrade(int zoneID)
    {
        // Resolves the zone instance through the simulation by id before the loop.
        Zone zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(zoneID);
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;

            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                // Counts each upgrade of zone instance Param1. OnZoneBuildComplete adds the ribbon
                // cutting to the same counter.
                case MissionConditionType.UpgradeSpecificZoneToRankN:
                    if(zone.Id != missionConfig.Param1)
                        continue;

                    missionState.Value += 1;
                    break;
                // Matches on the zone's base type (ZoneBaseInfo.Id) rather than the instance. It
                // counts only upgrades that land exactly on level Param2, toward Param3.
                case MissionConditionType.ConstructNSpecificTypeZonesToLevelM:
                    if (zone.ZoneBaseInfo.Id != missionConfig.Param1)
                        continue;
                    
                    if (zone.Level != missionConfig.Param2)
                        continue;
                    
                    missionState.Value += 1;
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }

    void OnZoneBuildComplete(int zoneId)
    {
        // Runs on ribbon cutting and reads the zone from the instance config table, whose Id is
        // matched against instance filters and BaseID against type filters.
        GameConfig.ZoneInstConfig zoneConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneInstConfigTable.Get(zoneId);
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;

            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                case MissionConditionType.BuildSpecificZoneID:
                    if(zoneConfig.Id != missionConfig.Param1)
                        continue;

                    missionState.Value += 1;
                    break;
                // Each completed zone whose BaseID is Param1 adds one toward Param3.
                case MissionConditionType.ConstructNSpecificTypeZones:
                    if (zoneConfig.BaseID != missionConfig.Param1)
                        continue;

                    missionState.Value += 1;
                    break;
                case MissionConditionType.UpgradeSpecificZoneToRankN:
                    if (zoneConfig.Id != missionConfig.Param1)
                        continue;

                    missionState.Value += 1;
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }

    void OnStaffPromote(Staff staff)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;

            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                // Needs owner zone Param1, staff type Param2 and a new level of exactly Param3;
                // completion compares with Param4.
                case MissionConditionType.PromoteNStaffToLevelMInZoneID:
                    if(staff.Owner.Id != missionConfig.Param1)
                        continue;
                    if((int)staff.StaffType != missionConfig.Param2)
                        continue;
                    if(staff.Level != missionConfig.Param3)
                        continue;

                    missionState.Value += 1;
                    break;
                // Any zone counts; it needs staff type Param1 and a new level of exactly Param2,
                // toward Param3.
                case MissionConditionType.PromoteNEmployeesOfTypeToLevelM:
                    if ((int)staff.StaffType != missionConfig.Param1)
                        continue;
                    if (staff.Level != missionConfig.Param2)
                        continue;

                    missionState.Value += 1;
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }

    void OnStaffRecruit(Staff staff)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;

            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                // Needs owner zone Param1 and staff type Param2; each recruit adds one toward
                // Param3.
                case MissionConditionType.RecruitmentNSpecificTypeStaffsInZoneID:
                    if(staff.Owner.Id != missionConfig.Param1)
                        continue;
                    if((int)staff.StaffType != missionConfig.Param2)
                        continue;

                    missionState.Value += 1;
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }

    void OnStaffTraining(Staff staff)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];
            if (missionState.Claimed)
                continue;

            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                // Counts every training of any staff, capped at Param1.
                case MissionConditionType.TrainStaffNTimes:
                    missionState.Value += 1;
                    missionState.Value = Mathf.Min(missionState.Value, missionConfig.Param1);
                    break;
                // Each training of a matching staff adds one toward Param3, without checking the
                // level reached.
                case MissionConditionType.TrainingSpecificTypeStaffToLevelMInZoneID:
                    if (staff.Owner.Id != missionConfig.Param1)
                        continue;
                    if ((int)staff.StaffType != missionConfig.Param2)
                        continue;

                    missionState.Value += 1;
                    break;
            }
            
            CheckMissionLineProgress(missionState);
        }
    }
    
    void OnPositiveAppraisalAdd(Patient patient)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;

            MissionConfig missionConfig = GetMissionConfig(missionState.Id);
            
            switch (missionConfig.Condition)
            {
                // Counts every positive review, toward Param1.
                case MissionConditionType.AccumulateNPositiveReviews:
                    missionState.Value += 1;
                    break;
                // Counts reviews from patients whose IllnessID is Param1, toward Param2.
                case MissionConditionType.AccumulateNPositiveReviewsWithSpecificDisease:
                    if (missionConfig.Param1 == patient.IllnessID) 
                        missionState.Value += 1;
                    break;
            }
            
            CheckMissionLineProgress(missionState);
        }
    }
    
    void OnPatientCure(Patient patient)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];
            if (missionState.Claimed)
                continue;
            
            MissionConfig missionConfig = GetMissionConfig(missionState.Id);
            
            switch (missionConfig.Condition)
            {
                case MissionConditionType.CureNPatientsAccumulatively:
                    missionState.Value += 1;
                    break;
                case MissionConditionType.CureNPatientsWithSpecificTraitAccumulatively:
                    if (missionConfig.Param1 == patient.IllnessID)
                    {
                        missionState.Value += 1;
                        // Only the level mission line gets OnLevelMissionUpdate, since
                        // CheckMissionLineProgress ignores that line.
                        if (missionState.Id == LevelMissionLineID)
                            GameEvent.Send(MissionEvent.OnLevelMissionUpdate);
                    }
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }
    
    
    /// <summary>
    /// This count-only overload adds count to generic cure missions and leaves trait-specific ones
    /// alone.
    /// </summary>
    void OnPatientCure(int count)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];
            if (missionState.Claimed)
                continue;
            
            MissionConfig missionConfig = GetMissionConfig(missionState.Id);
            
            switch (missionConfig.Condition)
            {
                case MissionConditionType.CureNPatientsAccumulatively:
                    missionState.Value += count;
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }
    
    /// <summary>
    /// In this illness-and-count overload, only matching trait missions are rechecked, because the
    /// completion check sits inside the matching branch. Example: a count of 3 on a Value of 7
    /// gives 10, which meets a Param2 of 10.
    /// </summary>
    void OnPatientCure(int illnessID, int count)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];
            if (missionState.Claimed)
                continue;
            
            MissionConfig missionConfig = GetMissionConfig(missionState.Id);
            
            switch (missionConfig.Condition)
            {
                case MissionConditionType.CureNPatientsWithSpecificTraitAccumulatively:
                    if (missionConfig.Param1 == illnessID)
                    {
                        missionState.Value += count;
                        if (missionState.Id == LevelMissionLineID)
                            GameEvent.Send(MissionEvent.OnLevelMissionUpdate);
                        CheckMissionLineProgress(missionState);
                    }
                    break;
            }
        }
    }

    void OnPlayMiniGames()
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;

            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                case MissionConditionType.PlayPathologyMinigameNTimes:
                    missionState.Value += 1;
                    // Each mini game played adds one, capped at Param1.
                    missionState.Value = Mathf.Min(missionState.Value, missionConfig.Param1);
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }

    void OnDeepResearchDisease(int illnessID)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;
            
            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                case MissionConditionType.ResearchDiseaseNTimes:
                    missionState.Value += 1;
                    // Each deep research adds one, capped at Param1.
                    missionState.Value = Mathf.Min(missionState.Value, missionConfig.Param1);
                    break;
                case MissionConditionType.DeepResearchNDiseasesToLevelM:
                    // Reads the illness's level after the research and adds one only when it
                    // equals Param1 exactly, toward Param2.
                    if (GameSystemLocator.IllnessSystem.GetIllness(illnessID).Level != missionConfig.Param1)
                        continue;
                    
                    missionState.Value += 1;
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }
    
    void OnIllnessUnlock(int illnessID)
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;
            
            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                case MissionConditionType.ResearchUnlockSpecificDisease:
                    // Met once the unlocked id is Param1.
                    if (illnessID == missionConfig.Param1)
                        missionState.Value += 1;
                    break;
                case MissionConditionType.ResearchUnlockNDiseases:
                    // Every unlock adds one, toward Param1.
                    missionState.Value += 1;
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }

    void OnWatchGovernmentSubsidyAD()
    {
        var missionList = _missionData.MainMissions;
        for (int i = 0; i < missionList.Count; i++)
        {
            MissionState missionState = missionList[i];

            if (missionState.Claimed)
                continue;

            MissionConfig missionConfig = GetMissionConfig(missionState.Id);

            switch (missionConfig.Condition)
            {
                case MissionConditionType.ApplyForGovernmentSubsidiesNTimes:
                    missionState.Value += 1;
                    // Each watched subsidy ad adds one, capped at Param1.
                    missionState.Value = Mathf.Min(missionState.Value, missionConfig.Param1);
                    break;
            }

            CheckMissionLineProgress(missionState);
        }
    }

    /// <summary>
    /// Keyed by mission id and the save data's MapID, which is the lookup every event handler uses.
    /// ClaimMissionReward and IsMissionCompleted(MissionState) key by PlayerSystem.CurMapID
    /// instead.
    /// </summary>
    public GameConfig.MissionConfig GetMissionConfig(int missionID)
    {
        int mapID = GameSystemLocator.SaveDataSystem.CurData.MapID;
        return GameBase.Singleton<ConfigProvider>.Instance.Tables.MissionTable.Get(missionID, mapID);
    }
}
