/*
 * Keeps a list of three recruitment candidates for each staff type in the save data, and lets the
 * player hire from it for gold. GetCandidatesList returns the stored list. It builds a fixed-rank
 * initial list when none exists, and rolls a new list once the stored refresh timestamp has
 * passed. GenerateCandidatesList forces a refresh, and spends a type's one-time ad refresh on the
 * fixed-rank list first. Rerolls draw ranks from a weighted selector, update pity counters in the
 * save data, apply any pity upgrade that fires, and then reuse the same selector for skill
 * rolling. Names and appearances come from caches of config tables built on first use, and
 * RecruitStaff turns a chosen candidate into saved staff data.
 */
using System;
using System.Collections.Generic;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using Newtonsoft.Json;
using Sirenix.Utilities;

public class StaffRecruitmentSystem : GameSystem
{
    /// <summary>
    /// Read through the save system on every access, so code here always sees whatever CurData
    /// currently is rather than a reference captured earlier.
    /// </summary>
    private PlayerSaveData _curSaveData => GameSystemLocator.SaveDataSystem.CurData;
    /// <summary>
    /// One selector shared by rank rolling and skill rolling. SetupSelector loads it with the three
    /// rank weights, and ResetSkillSelector reloads it with a skill pool for each non-blue
    /// candidate. Both clear it first.
    /// </summary>
    private RandomWeightSelector _randomWeightSelector  = new RandomWeightSelector();
    /// <summary>
    /// InitRandomNameLibrary fills these three name caches together from RandomNameTable: family
    /// names, then first names split by gender. They stay null until the first name lookup.
    /// </summary>
    private List<RandomNameConfig> _familyNameList;
    private List<RandomNameConfig> _femaleNameList;
    private List<RandomNameConfig> _maleNameList;
    /// <summary>
    /// Appearance configs grouped by staff type, built on the first GetApperaranceID call.
    /// </summary>
    private Dictionary<StaffType, List<StaffAppearanceConfig>> _actorAppearanceConfigDict;
    
    public override void OnStart()
    {
    }
    /// <summary>
    /// 获取候选者列表
    /// 1、如果没有，则生成
    /// 2、如果有，则判断是否过期，过期则重新生成
    /// </summary>
    /// <returns></returns>
    public CandidatesList GetCandidatesList(StaffType staffType)
    {
        // Save dictionaries are keyed by the enum's int value.
        var type = (int)staffType;
        
        // A missing key leaves candidatesList null, which is the first-visit case handled next.
        _curSaveData.RecruitmentData.StaffCandidatesLists.TryGetValue(type, out var candidatesList);
        if (candidatesList == null)
        {
            // Both generators write the new list into the save data themselves, so only the dirty
            // flag is set here.
            candidatesList = GeneratedInitialCandidatesList(staffType);//生成初始候选者列表
            GameSystemLocator.SaveDataSystem.SetDataDirty();
            return candidatesList;
        }

        // NextRefreshTime is a seconds timestamp stored with the list. Example: a list made at
        // 1000 with CondidateRefreshTime 600 is returned unchanged until the clock passes 1600.
        if (candidatesList.NextRefreshTime < TimeUtil.GetCurrentTimestampInSeconds())
        { 
            candidatesList = ReGenerateCandidatesList(staffType);//重新生成候选者列表
            GameSystemLocator.SaveDataSystem.SetDataDirty();
            return candidatesList;
        }

        return candidatesList;
    }
    /// <summary>
    /// 生成候选者列表
    /// </summary>
    public void GenerateCandidatesList(StaffType staffType, bool adRefresh)
    {
        var type = (int)staffType;
        
        if (adRefresh)
        {
            // A missing entry reads as false. So each staff type's first ad refresh yields the
            // fixed RefreshInitRanks list, and later ad refreshes fall through to a weighted
            // reroll.
            _curSaveData.RecruitmentData.ADRefreshRecords.TryGetValue(type, out var isFreeRefreshed);
            if (isFreeRefreshed == false)
            {
                GeneratedInitialCandidatesList(staffType, true);
                _curSaveData.RecruitmentData.ADRefreshRecords[type] = true;
                return;
            }
        }

        // Reached on every call except a type's first ad refresh. The reroll here is made with
        // ad-refresh weights and ad pity counters.
        ReGenerateCandidatesList(staffType, true);
        GameSystemLocator.SaveDataSystem.SetDataDirty();
    }
    
    /// <summary>
    /// 生成候选者
    /// </summary>
    /// <param name="infoConfig"></param>
    /// <param name="adRefresh">是否是广告刷新</param>
    /// <returns></returns>
    private CandidateInfo MakeCandidateInfo(StaffTypeInfoConfig infoConfig, bool adRefresh, bool useInitRank = false)
    {
        var candidate = new CandidateInfo();
        
        // Appearance is chosen first because its config's gender decides which first-name list is
        // drawn from.
        candidate.ApperanceID = GetApperaranceID(infoConfig.Id);
        var configApperance =  GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffAppearanceTable.Get(candidate.ApperanceID);
        candidate.FirstNameID = GetFirstNameID(configApperance.Gender);
        
        candidate.FamilyNameID = GetFamilyNameID();
        
        //生成员工稀有度，后面根据保底数据，计算稀有度
        if (!useInitRank)
        {
            // Reached only when useInitRank is false. The draw uses the rank weights SetupSelector
            // loaded, so SetupSelector must run before this, as ReGenerateCandidatesList does.
            var rank = _randomWeightSelector.SelectOne();
            candidate.Rank = rank;
        }

        return candidate;
    }
    /// <summary>
    /// 判断触发保底机制
    /// </summary>
    /// <returns></returns>
    private (bool purplePity, bool orangePity) CheckTriggerPity(bool adRefresh, StaffTypeInfoConfig typeInfoConfig)
    {
        // Pity fires when a type's miss counter has reached its configured threshold, and firing
        // resets that counter to 0. Ad refreshes track purple and orange; cooldown refreshes track
        // only purple, so orangePity stays false on that path. Example: AdPity purple 5 and a
        // counter of 5 after this refresh's increment give purplePity true and a counter of 0.
        var purplePity = false;
        var orangePity = false;
        
        //判断是否触发保底机制
        if (adRefresh)
        {
            _curSaveData.RecruitmentData.AdPurplePities.TryGetValue((int)typeInfoConfig.Id, out var purpleCount);
            if (purpleCount >= typeInfoConfig.AdPity[RankType.Purple])
            {
                _curSaveData.RecruitmentData.AdPurplePities[(int)typeInfoConfig.Id] = 0;//重置计数
                purplePity = true;
            }
            
            _curSaveData.RecruitmentData.AdOrangePities.TryGetValue((int)typeInfoConfig.Id, out var orangeCount);
            if (orangeCount >= typeInfoConfig.AdPity[RankType.Orange])
            {
                _curSaveData.RecruitmentData.AdOrangePities[(int)typeInfoConfig.Id] = 0;//重置计数
                orangePity = true;
            }
        }
        else
        {
            _curSaveData.RecruitmentData.CDPurplePities.TryGetValue((int)typeInfoConfig.Id, out var purpleCount);
            if (purpleCount >= typeInfoConfig.CoolDownPity[RankType.Purple])
            {
                _curSaveData.RecruitmentData.CDPurplePities[(int)typeInfoConfig.Id] = 0;//重置计数
                purplePity = true;
            }
        }

        return (purplePity, orangePity);
    }

    /// <summary>
    /// Purple runs first, so an orange pity can upgrade the candidate that was just made purple if
    /// no blue is left. The shuffle keeps the upgraded slot from always being the first match.
    /// </summary>
    private void ProcessRankWithPity(CandidatesList list, bool purplePity, bool orangePity)
    {
        if (purplePity)
        {
            var info = GetPityCandidateInfo(list, RankType.Purple);
            if (info != null)
            {
                info.Rank = (int)RankType.Purple;
            }
        }
        
        if (orangePity)
        {
            var info = GetPityCandidateInfo(list, RankType.Orange);
            info.Rank = (int)RankType.Orange;
        }
        
        list.CandidateInfos.FisherYatesShuffle();
    }

    /// <summary>
    /// Skill count follows rank: blue gets none, purple gets one, and any other rank gets two.
    /// This must run after all rank changes, because it overwrites the shared selector.
    /// </summary>
    private void GrantSkillToCandidate(CandidatesList list, StaffTypeInfoConfig infoConfig)
    {
        // The pool depends on both the type's SkillPoolID and the current map ID.
        var skillPoolConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.SkillPoolTable.Get(infoConfig.SkillPoolID, GameSystemLocator.PlayerSystem.CurMapID);
        if (skillPoolConfig == null)
        {
            Log.Error("SkillPoolTable not found! ID: " + infoConfig.SkillPoolID);
            return;
        }
        
        foreach (var info in list.CandidateInfos)
        {
            if (info.Rank == (int)RankType.Blue)
            {
                continue;
            }
            
            // Cleared and refilled for each candidate, so every candidate draws from the full
            // pool; the second skill comes from the same fill as the first.
            ResetSkillSelector(skillPoolConfig);
            
            info.SkillID1 = _randomWeightSelector.SelectUniqueOne();

            if (info.Rank != (int)RankType.Purple)
            {
                // GetUniqueSkillID keeps drawing until the second skill differs from the first in
                // SkillType or SubAttrType.
                info.SkillID2 = GetUniqueSkillID(info.SkillID1, _randomWeightSelector);
            }
        }
    }
    /// <summary>
    /// 生成初始候选者列表
    /// </summary>
    /// <param name="staffType"></param>
    /// <param name="adRefresh"></param>
    /// <returns></returns>
    private CandidatesList GeneratedInitialCandidatesList(StaffType staffType, bool adRefresh=false)
    {
        var list = new CandidatesList();
        // The expiry is now plus the configured refresh interval, the same as on a reroll.
        list.NextRefreshTime = TimeUtil.GetCurrentTimestampInSeconds() + GameBase.Singleton<ConfigProvider>.Instance.Tables
            .GameMisicTable.CondidateRefreshTime;

        var infoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(staffType);
        // Always three candidates, so RefreshInitRanks and NormalInitRanks each need at least
        // three entries.
        for (int i = 0; i < 3; i++)
        {
            // With useInitRank true no random rank is drawn, so the shared selector does not need
            // setting up on this path.
            var info = MakeCandidateInfo(infoConfig, false, true);
            // Example: NormalInitRanks of Blue, Blue, Purple yields two blue candidates and one
            // purple before skills are granted.
            info.Rank = adRefresh?(int)infoConfig.RefreshInitRanks[i]:(int)infoConfig.NormalInitRanks[i];
            list.CandidateInfos.Add(info);
        }
        
        // Runs after the ranks are set because the number of skills depends on rank.
        GrantSkillToCandidate(list, infoConfig);

        // Replaces any earlier list for the type. The pity counters are not touched on this path.
        _curSaveData.RecruitmentData.StaffCandidatesLists[(int)staffType] = list;
        return list;
    }
    
    /// <summary>
    /// 重新生成候选者列表
    /// </summary>
    /// <param name="staffType"></param>
    /// <param name="adRefresh">是否是广告刷新</param>
    /// <returns></returns>
    private CandidatesList ReGenerateCandidatesList(StaffType staffType, bool adRefresh=false)
    {
        var list = new CandidatesList();
        list.NextRefreshTime = TimeUtil.GetCurrentTimestampInSeconds() + GameBase.Singleton<ConfigProvider>.Instance.Tables
            .GameMisicTable.CondidateRefreshTime;

        var infoConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(staffType);

        // Must come before MakeCandidateInfo, which draws ranks from the weights loaded here.
        SetupSelector(infoConfig, adRefresh);
        
        //处理保底
        var selectPurple = false;
        var selectOrange = false;
        // The flags record whether the natural roll produced any purple or orange among the three.
        // They decide whether each pity counter is zeroed or incremented.
        for (int i = 0; i < 3; i++)
        {
            var info = MakeCandidateInfo(infoConfig, adRefresh);
            
            if (info.Rank == (int)RankType.Purple)
            {
                selectPurple = true;
            }
            else if (info.Rank == (int)RankType.Orange)
            {
                selectOrange = true;
            }
            
            list.CandidateInfos.Add(info);
        }
        
        //计数保底
        ResetPityCount((int)infoConfig.Id, selectPurple, selectOrange, adRefresh);
        
        //触发保底
        var (purplePity, orangePity) = CheckTriggerPity(adRefresh, infoConfig);
        // Counters are updated before the check. With a positive threshold, a roll that already
        // contains a rank zeroes that rank's counter and so cannot also trigger pity for it.
        if (purplePity || orangePity)
        {
            ProcessRankWithPity(list, purplePity, orangePity);
        }
        
        GrantSkillToCandidate(list, infoConfig);

        _curSaveData.RecruitmentData.StaffCandidatesLists[(int)staffType] = list;
        
        // The analytics event is sent only from rerolls; the initial-list path does not report
        // one.
        BIReporter.OnEvent_refresh_employee_list(staffType,adRefresh,list);
        return list;
    }
    
    /// <summary>
    /// 招募候选者
    /// </summary>
    /// <param name="staff"></param>
    /// <returns></returns>
    public bool RecruitStaff(Staff staff, CandidateInfo info)
    {
        // A hired candidate stays in the list with Hired set, so picking the same card again fails
        // here without charging.
        if (info.Hired)
        {
            return false;
        }
        
        // costInfo does not feed the price. It supplies the training ID saved below and the
        // analytics payload.
        var costInfo = staff.Owner.GetRecruitmentCost(staff.StaffType);
        var map = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        // Worked example: RecruitCost 100, PriceExponent 2, CurrencyMultiple 1 gives (int)(100*2/10 +
        // 0.5)*10*1 = 200, the price rounded to the nearest 10 as the candidate card shows it.
        var costCount = (int)((int)
            (GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(staff.StaffType).RecruitCost[(RankType)info.Rank]* map.PriceExponent / 10f+0.5)*10* map.CurrencyMultiple);
        // Gold is checked and then removed in two steps. If the check fails, nothing is changed.
        if (!HasEnoughItem((int)ItemID.Gold, costCount))
        {
            return false;
        }
        RemoveItem((int)ItemID.Gold, costCount);
        
        info.Hired = true;//设置候选者已招募
        
        //保存员工数据
        StaffData staffData = new StaffData();
        // staff.Index is the slot that the training system later uses, together with the zone ID,
        // to find this staff's saved data.
        staffData.IndexInZone = staff.Index;
        staffData.TrainingID = costInfo.TraningID;
        staffData.StaffType = (int)staff.StaffType;
        staffData.RankType = info.Rank;
        staffData.Level = 1;
        staffData.Exp = 0;
        staffData.TrainingTimes = 0;
        staffData.FirstNameID = info.FirstNameID;
        staffData.FamilyNameID= info.FamilyNameID;
        staffData.AppearanceID = info.ApperanceID;

        // Skill ID 0 marks an empty slot, so a blue hire starts with no skills and a purple hire
        // with one.
        if (info.SkillID1 != 0)
        {
            staffData.SkillIDLists.Add(info.SkillID1);
        }

        if (info.SkillID2 != 0)
        {
            staffData.SkillIDLists.Add(info.SkillID2);
        }

        // Order matters: the record is stored through the player system before the staff reloads
        // its save data.
        GameSystemLocator.PlayerSystem.RecruitStaff(staff.Owner.Id, staffData);
        staff.ReloadStaffSaveData();

        // Spawning is asynchronous and not awaited. The zone callback and the stamina
        // recalculation run when it completes, while the recruit event, analytics and dirty flag
        // below fire right away.
        staff.SpawnToSimulateWorld(() =>
        {
            staff.Owner.OnStaffRecruited(staff);
            staff.CalculateStaminaMax(false);
        }).Forget();
        GameEvent.Send(StaffEvent.OnStaffRecruit, staff);
        
        BIReporter.OnEvent_empolyee_hire(staff,costInfo);
        
        GameSystemLocator.SaveDataSystem.SetDataDirty();
        return true;
    }
    
    private void InitRandomNameLibrary()
    {
        // 200 is only the starting capacity; the lists grow past it.
        _familyNameList = new List<RandomNameConfig>(200);
        _femaleNameList = new List<RandomNameConfig>(200);
        _maleNameList = new List<RandomNameConfig>(200);
        foreach (var dataConfig in GameBase.Singleton<ConfigProvider>.Instance.Tables.RandomNameTable.DataList)
        {
            // Entries that are not first names are family names whatever their gender. First names
            // split into female and, for any other gender, male.
            if (!dataConfig.IsFirstName)
            {
                _familyNameList.Add(dataConfig);
            }
            else
            {
                if (dataConfig.GenderType == GenderType.Female)
                {
                    _femaleNameList.Add(dataConfig);
                }
                else
                {
                    _maleNameList.Add(dataConfig);
                }
            }
        }
    }
    
    private int GetFirstNameID(GenderType genderType)
    {
        // All three caches are built together, so checking one of them is enough to know they
        // exist.
        if (_femaleNameList == null)
        {
            InitRandomNameLibrary();
        }
        
        int randIndex;
        // Any gender other than Female draws from the male list.
        if (genderType == GenderType.Female)
        {
            // The int overload of UnityEngine.Random.Range excludes the upper bound. Example:
            // Count 3 gives index 0, 1 or 2.
            randIndex = UnityEngine.Random.Range(0, _femaleNameList.Count);
            return _femaleNameList[randIndex].Id;
        }
        
        randIndex = UnityEngine.Random.Range(0, _maleNameList.Count);
        return _maleNameList[randIndex].Id;
    }
    
    private int GetFamilyNameID()
    {
        if (_femaleNameList == null)
        {
            InitRandomNameLibrary();
        }
        // A uniform draw over every family-name entry, using the same Range rule as first names.
        var randIndex = UnityEngine.Random.Range(0, _familyNameList.Count);
        return _familyNameList[randIndex].Id;
    }
    
    private void InitRandomApperaranceLibrary()
    {
        _actorAppearanceConfigDict = new Dictionary<StaffType, List<StaffAppearanceConfig>>();
        foreach (var appearanceConfig in GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffAppearanceTable.DataList)
        {
            // Creates each type's list the first time that type is seen, so only types present in
            // StaffAppearanceTable get an entry.
            if (_actorAppearanceConfigDict.TryGetValue(appearanceConfig.StaffType, out var list) == false)
            {
                list = new List<StaffAppearanceConfig>();
                _actorAppearanceConfigDict.Add(appearanceConfig.StaffType, list);
            }
            list.Add(appearanceConfig);
        }
    }
    
    private int GetApperaranceID(StaffType staffType)
    {
        if (_actorAppearanceConfigDict == null)
        {
            InitRandomApperaranceLibrary();
        }
        
        // A type with no appearance entries returns ID 0 instead of throwing.
        if (!_actorAppearanceConfigDict.TryGetValue(staffType, out var list))
        {
            return 0;
        }

        var randIndex = UnityEngine.Random.Range(0, list.Count);
        return list[randIndex].Id;
    }
    
    /// <summary>
    /// Orange pity prefers to upgrade a blue and only falls back to a purple. Purple pity only
    /// upgrades a blue. Null means no candidate matched.
    /// </summary>
    private CandidateInfo GetPityCandidateInfo(CandidatesList list, RankType rank)
    {
        if (rank == RankType.Orange)
        {
            return GetPityCandidateByRank(list, RankType.Blue) ?? GetPityCandidateByRank(list, RankType.Purple);
        }
        return GetPityCandidateByRank(list, RankType.Blue);
    }
    
    private CandidateInfo GetPityCandidateByRank(CandidatesList list, RankType rank)
    {
        // Returns the first match in list order. That is generation order, because the shuffle
        // runs only after both pity upgrades.
        for (int i = 0; i < list.CandidateInfos.Count; i++) {
            if (list.CandidateInfos[i].Rank == (int)rank)
            {
                return list.CandidateInfos[i];
            }
        }

        return null;
    }
    
    private int GetUniqueSkillID(int skillID1, RandomWeightSelector randomWeightSelector)
    {
        //超时保护
        var overtimeLimit = 1000;
        // A draw is accepted if it differs from the first skill in SkillType or, failing that, in
        // SubAttrType. A draw that matches on both is rejected, up to 1000 tries.
        var skillConfig1 = GameBase.Singleton<ConfigProvider>.Instance.Tables.SkillTable.Get(skillID1);
        while (overtimeLimit > 0)
        {
            overtimeLimit--;
            var skillID2 = randomWeightSelector.SelectUniqueOne();
            var skillConfig2 = GameBase.Singleton<ConfigProvider>.Instance.Tables.SkillTable.Get(skillID2);
            if (skillConfig1.SkillType != skillConfig2.SkillType)
            {
                return skillID2;
            }

            if (skillConfig1.SubAttrType != skillConfig2.SubAttrType)
            {
                return skillID2;
            }
        }

        // After 1000 rejected draws the first skill's ID is returned, so the second skill slot
        // repeats the first.
        Log.Error("GetUniqueSkillID failed!");
        return skillID1;
    }
    
    private void SetupSelector(StaffTypeInfoConfig infoConfig, bool adRefresh)
    {
        _randomWeightSelector.Clear();
        // Starts from the ad weights and switches to the cooldown weights for normal refreshes.
        // Each dictionary needs Blue, Purple and Orange keys, or its indexer throws.
        Dictionary<RankType, int> dic = infoConfig.AdSelectDic;

        if (adRefresh == false)
        {
            dic = infoConfig.CoolDownSelectDic;
        }
            
        // The values added are the rank enum ints, which MakeCandidateInfo stores directly as
        // Rank.
        _randomWeightSelector.Add(dic[RankType.Blue], (int)RankType.Blue);
        _randomWeightSelector.Add(dic[RankType.Purple], (int)RankType.Purple);
        _randomWeightSelector.Add(dic[RankType.Orange], (int)RankType.Orange);
    }
    
    private void ResetSkillSelector(SkillPoolConfig skillPoolConfig)
    {
        _randomWeightSelector.Clear();
        // Each pool entry's Value is added as the selectable item with its Weight.
        foreach (var skillWeight in skillPoolConfig.SkillWeight)
        {
            _randomWeightSelector.Add(skillWeight.Weight, skillWeight.Value);
        }
    }
    
    private void ResetPityCount(int staffType, bool selectPurple, bool selectOrange, bool adRefresh)
    {
        // Creates zeroed entries first so the increments below never hit a missing key.
        BuildDefaultPityDataIfNeed(staffType);
        if (adRefresh)
        {
            // A refresh that rolled the rank naturally zeroes that counter; otherwise the counter
            // records one more miss. Example: three ad rerolls with no purple take AdPurplePities
            // from 0 to 3.
            if (selectPurple)
                _curSaveData.RecruitmentData.AdPurplePities[staffType] = 0;
            else
                _curSaveData.RecruitmentData.AdPurplePities[staffType] += 1;
            
            if (selectOrange)
                _curSaveData.RecruitmentData.AdOrangePities[staffType] = 0;
            else
                _curSaveData.RecruitmentData.AdOrangePities[staffType] += 1;
        }
        else
        {
            if (selectPurple)
                _curSaveData.RecruitmentData.CDPurplePities[staffType] = 0;
            else
                _curSaveData.RecruitmentData.CDPurplePities[staffType] += 1;
        }
    }
    
    private void BuildDefaultPityDataIfNeed(int staffType)
    {
        // Sets up all three counters for the type, including the ones the current refresh mode
        // does not touch.
        if (_curSaveData.RecruitmentData.AdPurplePities.TryGetValue(staffType, out var count) != true)
        {
            _curSaveData.RecruitmentData.AdPurplePities[staffType] = 0;
        }
        
        if (_curSaveData.RecruitmentData.AdOrangePities.TryGetValue(staffType, out count) != true)
        {
            _curSaveData.RecruitmentData.AdOrangePities[staffType] = 0;
        }
        
        if (_curSaveData.RecruitmentData.CDPurplePities.TryGetValue(staffType, out count) != true)
        {
            _curSaveData.RecruitmentData.CDPurplePities[staffType] = 0;
        }
    }
}
