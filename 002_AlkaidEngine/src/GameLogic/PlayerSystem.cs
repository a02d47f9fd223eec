/*
 * Keeps the player's save data in memory and reads or changes it for the rest of the game: items
 * and currencies, hospital level and appraisal, research points, facilities, zones, staff and
 * which map is current. Most calls act on _curLevelData, the LevelData of the current map.
 * SetPlayerSaveData picks it from the save and OnWillChangeMap switches it, and SetPlayerSaveData
 * has to run before any call that reads it. OnGameStart loads the map and reward configs. It also
 * starts a loop that pays idle gold earned by the other maps and settles cures for the current
 * map's stored online time. Changes raise GameEvent notifications, and several paths also mark the
 * save dirty.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using UnityEngine;

/// <summary>
/// 玩家系统：负责管理玩家数据、货币、道具等
/// </summary>
namespace GameLogic
{
    [SystemPriority(10)]
    public class PlayerSystem : GameSystem
    {
        /// <summary>
        /// 闲置总收益分数 用于评估闲置金币获取速度 分数/秒
        /// </summary>
        private int _gainsTotal = 0;

        /// <summary>
        /// 玩家数据
        /// </summary>
        private PlayerSaveData _playerData = null;

        // 用于通知新等级可以新转科室或治疗新疾病
        private HashSet<int> _unlockedIllnessID = new HashSet<int>();

        /// <summary>
        /// 地图配置
        /// </summary>
        private Map _mapConfig = null;

        /// <summary>
        /// 医院相关属性
        /// </summary>
        private LevelData _curLevelData = null;

        /// <summary>
        /// Filled by UpdateDepartmentLevelRewardConfigs with the current map's department level
        /// rewards, in table order. Position i in this list maps to reward bit i + 1 in
        /// RefreshLevelRewardRedDotState.
        /// </summary>
        private List<DepartmentLevelRewardConfig> _departmentLevelRewardConfigs = new List<DepartmentLevelRewardConfig>();

        #region Facility
        public bool HasOwnedFacility(int id)
        {
            // A facility counts as owned when its id is a key in Facilites, whatever level is
            // stored.
            if (_curLevelData.Facilites.TryGetValue(id, out int _))
            {
                return true;
            }

            return false;
        }

        public int GetFacilityLevel(int facilityID)
        {
            // An unowned facility reports level 0, so a first upgrade takes it to level 1.
            if (_curLevelData.Facilites.TryGetValue(facilityID, out int level))
            {
                return level;
            }

            return 0;
        }

        public void FacilityLevelUp(int facilityID, GameConfig.CurrencyType costCurrency, int cost)
        {
            // Raises the level by one, or adds the facility at level 1 if it is absent, and then
            // takes the cost. The balance is not checked here, and RemoveItem keeps the stored
            // count from going below 0.
            if (_curLevelData.Facilites.TryGetValue(facilityID, out int level))
            {
                _curLevelData.Facilites[facilityID] = level + 1;
            }
            else
            {
                _curLevelData.Facilites.Add(facilityID, 1);
            }

            ChargeCurrency(costCurrency, cost);
        }

        /// <summary>
        /// 添加设施
        /// </summary>
        /// <param name="facilityID"></param>
        /// <param name="level"></param>
        public void AddFacilityByInitLevel(int facilityID, int level)
        {
            // Overwrites an existing level instead of adding to it, so this call can also lower a
            // facility's level.
            if (_curLevelData.Facilites.TryGetValue(facilityID, out int curLevel))
            {
                _curLevelData.Facilites[facilityID] = level;
                return;
            }

            _curLevelData.Facilites.Add(facilityID, level);
        }
        #endregion

        #region Hospital
        /// <summary>
        /// These values come from the current map's LevelData, while RDLevel and HospitalName come
        /// from the save as a whole.
        /// </summary>
        public int HospitalLevel => _curLevelData.HospitalLevel;
        public int PositiveAppraisal => _curLevelData.PositiveAppraisal;
        public int RDLevel => _playerData.RDLevel;
        public string HospitalName => _playerData.Name;

        /// <summary>
        /// 添加医院声望经验
        /// </summary>
        /// <param name="exp"></param>
        public void AddExpToHospital(int exp)
        {
            // Only stores the exp; the level changes when TryToLevelUpHospital runs.
            _curLevelData.HospitalExp += exp;
        }

        public LevelData GetLevelByID(int mapID)
        {
            // Returns null for a map the player has not built, which
            // GetTotalResearchPointProduceSpeed uses to skip that map.
            _playerData.LevelDatas.TryGetValue(mapID, out LevelData levelData);
            return levelData;
        }

        /// <summary>
        /// 设置医院名
        /// </summary>
        public void SetHospitalName(string Name)
        {
            _playerData.Name = Name;
        }

        /// <summary>
        /// 添加经验并尝试升级
        /// </summary>
        /// <param name="exp">添加的经验量</param>
        public void AddExpAndTryLevelUp(int exp)
        {
            // The order matters: the level must be raised before CheckNewIllnessUnlock compares
            // unlock levels against it.
            AddExpToHospital(exp);
            TryToLevelUpHospital();
            CheckNewIllnessUnlock();
        }

        public void AddPositiveAppraisal(int appraisal)
        {
            // Appraisal is one signed value kept within -50..50; for example 45 + 10 stores 50.
            _curLevelData.PositiveAppraisal = Mathf.Clamp(_curLevelData.PositiveAppraisal + appraisal, -50, 50);
        }

        public void AddNegativeAppraisal(int appraisal)
        {
            // Negative appraisal lowers the same value, with a floor of -50. Only this direction
            // fires an event.
            _curLevelData.PositiveAppraisal = Mathf.Clamp(_curLevelData.PositiveAppraisal - appraisal, -50, 50);
            GameEvent.Send(HospitalEvent.OnNegativeAppraisalAdd);
        }

        /// <summary>
        /// 尝试医院升级
        /// </summary>
        public void TryToLevelUpHospital()
        {
            // 使用批量添加
            _curLevelData.HospitalLevel += _curLevelData.HospitalExp;
            // With the line above, exp turns into levels one for one: level 4 with 3 stored exp
            // becomes level 7, and exp resets to 0. Every call reports a level-up and fires the
            // event below, even when the stored exp was 0.
            _curLevelData.HospitalExp = 0;
            // A higher level may make more level rewards claimable, so the red dot is recomputed.
            RefreshLevelRewardRedDotState();

            BIReporter.OnEvent_hospital_level_up(_curLevelData.HospitalLevel);
            UserPropertiesReporter.ReportDepartmentLevel(_curLevelData.HospitalLevel);
            GameEvent.Send(HospitalEvent.OnHospitalLevelUp);

            // Looks up the config for the current neighborhood unlock level. Once the hospital
            // level reaches its UpgradeRequire, the unlock level rises by exactly one per call,
            // even if the new level passes several thresholds.
            GameConfig.NeighborhoodUnlockLevelRewardConfig cfg = ConfigQueryHelp.GetNeighborhoodUnlockLevelRewardConfig(NeighborhoodUnlockLevel);
            if (cfg != null)
            {
                if (cfg.UpgradeRequire <= _curLevelData.HospitalLevel)
                {
                    GameSystemLocator.PlayerSystem.AddNeighborhoodUnlockLevel();
                    BIReporter.OnEvent_neighborhood_level_up();
                }

            }

            GameSystemLocator.SaveDataSystem.SetDataDirty();
        }

        /// <summary>
        /// Scans the current map's unlock list from its end and handles at most one newly reached
        /// illness per call. It records the ID, opens the unlock view and stops, so several
        /// illnesses reached at once are announced over later calls.
        /// </summary>
        private void CheckNewIllnessUnlock()
        {
            Map mapConfig = GameSystemLocator.PlayerSystem.MapConfig;
            for (int i = mapConfig.PatientUnlockList.Count - 1; i >= 0; i--)
            {
                PatientUnlockInfo unlockInfo = mapConfig.PatientUnlockList[i];
                if (unlockInfo.UnlockLevel <= GameSystemLocator.PlayerSystem.HospitalLevel && !_unlockedIllnessID.Contains(unlockInfo.ID))
                {
                    _unlockedIllnessID.Add(unlockInfo.ID);
                    Illness illnessConfig = GameSystemLocator.IllnessSystem.GetIllness(unlockInfo.ID);
                    ModuleLocator.UI.ShowUI<UnlockNewPatientView>(illnessConfig);
                    break;
                }
            }
        }

        public bool IsIllnessLocked(int illnessID)
        {
            // Reflects only the current map's list, which UpdateMapConfig rebuilds, so an ID that
            // appears only on another map reads as locked.
            return !_unlockedIllnessID.Contains(illnessID);
        }
        #endregion

        #region Research Point
        /// <summary>
        /// 获取可收取研究点数
        /// </summary>
        /// <returns>研究点数</returns>
        public int GetPendingClaimResearchPoints()
        {
            int time = GetResearchPointsAccumulateTime();
            // Below 30 accumulated seconds nothing can be claimed, so points come in 30-second
            // units.
            if (time < 30)
            {
                return 0;
            }

            // Example: a speed of 5 and 3600 accumulated seconds give 5 * 3600 / 30 = 600 points.
            // Time beyond 7200 seconds is dropped, so the most that can be claimed is speed * 240.
            time = Math.Min(time, GetResearchPointsAccumulateMaxTime());
            return GetTotalResearchPointProduceSpeed() * time / 30;
        }

        public int GetTotalResearchPointProduceSpeed()
        {
            // Sums the output speed of every built map, each at that map's own neighborhood unlock
            // level. Maps with no LevelData add nothing.
            List<GameConfig.Map> mapConfigs = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.DataList;
            int produceSpeed = 0;
            for (int i = 0; i < mapConfigs.Count; i++)
            {
                GameConfig.Map mapConfig = mapConfigs[i];
                LevelData levelData = GetLevelByID(mapConfig.Id);
                if (levelData != null)
                {
                    GameConfig.NeighborhoodUnlockLevelRewardConfig cfg = Singleton<ConfigProvider>.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(levelData.NeighborhoodUnlockLevel, mapConfig.Id);
                    produceSpeed += cfg.ResearchPointOutputSpeed;
                }
            }

            return produceSpeed;
        }

        /// <summary>
        /// 领取研究点
        /// </summary>
        /// <param name="watchedAD">是否观看广告</param>
        public void ClaimResearchPoints(bool watchedAD)
        {
            long pendingPoints = GetPendingClaimResearchPoints();
            if (watchedAD)
            {
                // Watching an ad doubles the amount, so 600 becomes 1200.
                pendingPoints *= 2;
            }
            // The claim time resets before the items are added, so accumulation restarts from now
            // whatever the amount was.
            _playerData.LastedRPClaimTime = TimeUtil.GetCurrentTimestampInSeconds();
            AddItem((int)ItemID.ResearchPoint, (int)pendingPoints);
            GameEvent.Send(HospitalEvent.OnClaimResearchPoints);
            GameSystemLocator.SaveDataSystem.SetEventMask(EventMask.ClaimResearchPoint);
            GameSystemLocator.SaveDataSystem.SetDataDirty();
            BIReporter.OnEvent_offline_reward_claim((int)BIOfflineRewardType.Reseach, (int)pendingPoints);
        }

        /// <summary>
        /// 研究点是否累计到最大值
        /// </summary>
        /// <returns></returns>
        public bool ResearchPointAccumulateToMax()
        {
            // True once the accumulated time reaches 7200 seconds. GetResearchPointsAccumulateTime
            // is capped at GetMaxOfflineTime, so if that cap is below 7200 this stays false.
            if (GetResearchPointsAccumulateTime() >= GetResearchPointsAccumulateMaxTime())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取研究点累计最大时间
        /// </summary>
        /// <returns></returns>
        public int GetResearchPointsAccumulateMaxTime()
        {
            return 7200;
        }

        public int GetMaxOfflineTime()
        {
            int shopGainMinutes = GameSystemLocator.ShopSystem.CalculateOfflineTime();
            // The shop bonus, in minutes, is added to the configured MaxOfflineTime and the sum is
            // converted to seconds; 120 + 30 minutes gives 9000 seconds.
            return (Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.MaxOfflineTime + shopGainMinutes) * 60;
        }

        /// <summary>
        /// 获取研究点累计时间
        /// </summary>
        /// <returns></returns>
        public int GetResearchPointsAccumulateTime()
        {
            // Seconds since the last research point claim, capped at the maximum offline time.
            long elapsed = TimeUtil.GetCurrentTimestampInSeconds() - _playerData.LastedRPClaimTime;
            int maxOfflineTime = GetMaxOfflineTime();
            if(elapsed > maxOfflineTime)
            {
                return maxOfflineTime;
            }

            return (int)elapsed;
        }
        #endregion

        #region MapAction
        /// <summary>
        /// 是否有地图可以继续解锁
        /// </summary>
        /// <returns></returns>
        public bool HasNextLevel()
        {
            // An UnlockTargetNumber of -1 marks a map with nothing further to unlock.
            return _mapConfig.UnlockTargetNumber != -1;
        }

        /// <summary>
        /// 下一个关卡是否已经完成建造
        /// </summary>
        public bool IsNextLevelBuilt()
        {
            // The next map is taken to be the current ID plus one. It counts as built when the
            // save holds LevelData under that key.
            int nextMapID = _mapConfig.Id + 1;
            foreach (var item in _playerData.LevelDatas)
            {
                if (nextMapID == item.Key) return true;
            }

            return false;
        }

        /// <summary>
        /// 建造下一个地图
        /// </summary>
        public bool BuildNextLevel()
        {
            // The cost is UnlockTargetNumber units of the current map's CuredReward item. Both
            // this check and the config lookup below come before any spending, so a failure costs
            // nothing.
            if (!HasEnoughItem(_mapConfig.CuredReward, _mapConfig.UnlockTargetNumber))
            {
                GameSystemLocator.PopupNotificationSystem.NotifyNotEnoughItem(_mapConfig.CuredReward);
                return false;
            }

            int nextMapID = _mapConfig.Id + 1;
            Map nextMapConfig = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.GetOrDefault(nextMapID);
            if (nextMapConfig == null)
            {
                AlkaidEngine.Log.Warning($"No next map config found id is {nextMapID}!");
                return false;
            }

            // Items are spent only after both checks pass. The current map is not switched here;
            // the NewLevelBuilt event announces that the new map exists.
            RemoveItem(_mapConfig.CuredReward, _mapConfig.UnlockTargetNumber);
            _playerData.CreateMap(nextMapID);
            BIReporter.OnEvent_Unlock_stage(nextMapID, NeighborhoodUnlockLevel);
            GameEvent.Send(HospitalEvent.NewLevelBuilt);
            
            return true;
        }

        public bool IsLevelRewardClaimed(int index)
        {
            // Each reward index owns one bit of LevelRewardRecords, so index 3 gives mask 8. C#
            // masks the shift count of an int to 0..31, so indices must stay in that range.
            int mask = 1 << index;
            return (_curLevelData.LevelRewardRecords & mask) == mask;
        }

        public void ClaimLevelReward(int index)
        {
            int flag = 1 << index;
            // Setting a bit twice leaves the record unchanged. The reward itself is not granted
            // here.
            _curLevelData.LevelRewardRecords |= flag;
            GameSystemLocator.SaveDataSystem.SetDataDirty();
            RefreshLevelRewardRedDotState();
        }

        public void RefreshLevelRewardRedDotState()
        {
            // List position i is checked against bit i + 1, so bit 0 is never read here. The dot
            // turns on at the first reward that has been reached and not claimed.
            for(int i = 0; i < DepartmentLevelRewardConfigs.Count; i++)
            {
                if(DepartmentLevelRewardConfigs[i].Level <= HospitalLevel && !IsLevelRewardClaimed(i + 1))
                {
                    GameSystemLocator.RedDotSystem.SetNotifyValue(RedDotNotify.DepartmentLevelReward, true);
                    return;
                }
            }

            GameSystemLocator.RedDotSystem.SetNotifyValue(RedDotNotify.DepartmentLevelReward, false);
        }
        #endregion

        #region Item
        public long Gold => GetItemCount((int)ItemID.Gold);

        public long Diamond => GetItemCount((int)ItemID.Diamond);

        public long ResearchPoint => GetItemCount((int)ItemID.ResearchPoint);

        public long GenePoint => GetItemCount((int)ItemID.GenePoint);

        public long Reputation => GetItemCount((int)ItemID.Reputation);

        public long Soda => GetItemCount((int)ItemID.Soda);

        /// <summary>
        /// Coin is the item the current map uses as its cure reward and building cost, so it refers
        /// to a different item on each map.
        /// </summary>
        public long Coin => GetItemCount(_mapConfig.CuredReward);


        /// <summary>
        /// 添加货币
        /// </summary>
        /// <param name="currencyType"></param>
        /// <param name="value"></param>
        public void AddCurrency(CurrencyType currencyType, int value)
        {
            // Only Gold and Diamond are handled; any other currency type is ignored without error.
            switch (currencyType)
            {
                case CurrencyType.Gold:
                    AddItem((int)ItemID.Gold, value);
                    break;
                case CurrencyType.Diamond:
                    AddItem((int)ItemID.Diamond, value);
                    break;
            }
        }

        /// <summary>
        /// 支付货币
        /// </summary>
        /// <param name="currencyType"></param>
        /// <param name="value"></param>
        public void ChargeCurrency(CurrencyType currencyType, int value)
        {
            switch (currencyType)
            {
                case CurrencyType.Gold:
                    RemoveItem((int)ItemID.Gold, value);
                    break;
                case CurrencyType.Diamond:
                    RemoveItem((int)ItemID.Diamond, value);
                    break;
            }
        }

        public long GetItemCount(int itemID)
        {
            // An absent item counts as 0 through TryGetValue's default value.
            itemID = GetItemSavedID(itemID);
            _playerData.Packages.TryGetValue(itemID, out long count);
            return count;
        }

        public bool HasEnoughItem(int itemID, int count)
        {
            return GetItemCount(itemID) >= count;
        }

        public void AddItem(int itemID, int count)
        {
            int id = GetItemSavedID(itemID);
            if (_playerData.Packages.TryGetValue(id, out long itemCount))
            {
                _playerData.Packages[id] = itemCount + count;
            }
            else
            {
                _playerData.Packages.Add(id, count);
            }

            // OnItemAdd carries the caller's item ID and a signed change; RemoveItem sends the
            // same event with a negative count.
            GameEvent.Send<int, int>(ItemEvent.OnItemAdd, itemID, count);
            switch (itemID)
            {
                case (int)ItemID.Gold:
                    GameEvent.Send(ItemEvent.OnGoldChanged);
                    break;
                case (int)ItemID.Diamond:
                    GameEvent.Send(ItemEvent.OnDiamondChanged);
                    break;
                case (int)ItemID.ResearchPoint:
                    GameEvent.Send(ItemEvent.OnResearchPointChanged);
                    break;
                case (int)ItemID.GenePoint:
                    GameEvent.Send(ItemEvent.OnGenePointChanged);
                    break;
                case (int)ItemID.Reputation:
                    // Reputation adds exactly 1 hospital exp per call whatever the count, and goes
                    // through the full level-up path.
                    AddExpAndTryLevelUp(1);
                    break;
                case (int)ItemID.Soda:
                    GameEvent.Send(ItemEvent.OnSodaChanged);
                    break;
                default:
                    break;
            }
        }

        public void RemoveItem(int itemID, int count)
        {
            int id = GetItemSavedID(itemID);
            // The Soda pending event fires before the lookup, so it is sent even when the player
            // holds no Soda.
            if(itemID == (int)ItemID.Soda)
            {
                GameEvent.Send(ItemEvent.OnSodaPendingChanged);
            }

            if (!_playerData.Packages.TryGetValue(id, out long itemCount))
            {
                return;
            }

            // A stored count never goes below 0. Removing 50 from 30 leaves 0, but the event still
            // reports -50.
            _playerData.Packages[id] = Math.Max(itemCount - count, 0);
            GameEvent.Send<int, int>(ItemEvent.OnItemAdd, itemID, -count);
            switch (itemID)
            {
                case (int)ItemID.Gold:
                    GameEvent.Send(ItemEvent.OnGoldChanged);
                    break;
                case (int)ItemID.Diamond:
                    GameEvent.Send(ItemEvent.OnDiamondChanged);
                    break;
                case (int)ItemID.ResearchPoint:
                    GameEvent.Send(ItemEvent.OnResearchPointChanged);
                    break;
                case (int)ItemID.GenePoint:
                    GameEvent.Send(ItemEvent.OnGenePointChanged);
                    break;
                case (int)ItemID.Soda:
                    GameEvent.Send(ItemEvent.OnSodaChanged);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 保存时虚拟Item的ID转变，暂时原ID，以后要改回来，过度版兼容
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        private int GetItemSavedID(int itemID)
        {
            // Returns the ID unchanged. Every package read and write goes through here, so
            // changing it changes the key for all of them.
            return itemID;
        }
        #endregion

        #region IdleGains
        private void CalculateIdleGainsScore()
        {
            // Adds up the idle gains of every built map except the current one. The result is the
            // gold granted on each interval tick.
            _gainsTotal = 0;
            foreach(var item in _playerData.LevelDatas.Values)
            {
                if(item.MapID != CurMapID)
                {
                    _gainsTotal += IdleGainsCalculator.CalculateIdleGains(item);
                }
            }
        }

        /// <summary>
        /// 开始生成闲置金币
        /// </summary>
        private async UniTaskVoid CalculateIdleGainsAsyncTask(CancellationToken token)
        {
            // No loop starts when the other maps earn nothing. The amount was computed at game
            // start and this loop does not recompute it.
            if(_gainsTotal <= 0)
            {
                return;
            }

            int intervalTime = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.LevelIdleGainsIntervalTime;
            while (!token.IsCancellationRequested)
            {
                // Each tick waits one configured interval, pays _gainsTotal gold and adds the
                // interval to the online time of every map other than the current one. Cancelling
                // the token ends the loop.
                await UniTask.WaitForSeconds(intervalTime, cancellationToken: token);
                AutoClaimIdleGainsMoney();
                RecordOnlineTime(intervalTime);
            }
        }

        private void AutoClaimIdleGainsMoney()
        {
            AddItem((int)ItemID.Gold, _gainsTotal);
            // Opens the gains view on every tick, showing the same amount each time.
            ModuleLocator.UI.ShowUI<LevelIdleGainsView>(_gainsTotal);
        }

        /// <summary>
        /// 记录闲置在线时间
        /// </summary>
        private void RecordOnlineTime(int totalTime)
        {
            foreach (var item in _playerData.LevelDatas.Values)
            {
                if (item.MapID != CurMapID)
                {
                    // Time builds up on the other maps. After the player switches to one of them,
                    // AutoClaimIdleGainsCurePatient settles cures for that time.
                    item.TotalOnlineTime += totalTime;
                }
            }
        }

        /// <summary>
        /// 溢出期间自动治疗病人领取
        /// </summary>
        private void AutoClaimIdleGainsCurePatient()
        {
            // If the current map has no stored time, there is nothing to settle.
            if(_curLevelData.TotalOnlineTime == 0)
            {
                return;
            }

            // When no config's conditions pass, this returns before the reset below, so the stored
            // time stays for a later attempt.
            NeighborhoodUnlockLevelRewardConfig config = GetOfflineRewardConfig(_curLevelData);
            if (config == null)
            {
                // 不存在的offline配置
                return;
            }

            // The stored time is cut to whole minutes and then cleared, so leftover seconds are
            // dropped; 150 stored seconds become 2 minutes.
            int onlineTimeSeconds = _curLevelData.TotalOnlineTime / 60;
            _curLevelData.TotalOnlineTime = 0;

            int divisor = GetDivisor(config.PatientPool);
            // One slot for each patient Value from 0 to 99, holding the cure count for that
            // patient type. Pool Values must fall in that range.
            Span<int> curedPatientInfos = stackalloc int[100];

            // 普通病人获取
            if (divisor != 0)
            {
                for (int j = 0; j < config.PatientPool.Count; j++)
                {
                    RandomWeight info = config.PatientPool[j];
                    // Spawns in the elapsed time, times the entry's weight share. For example, 2
                    // minutes is 120 s, a 2000 ms interval gives 60 spawns, and weight 3 out of a
                    // total of 6 yields 30 cures.
                    int curedPatientCount = (int)(onlineTimeSeconds * 60 / (config.SpawnIntervalTime / 1000f) * info.Weight / divisor);
                    curedPatientInfos[info.Value] = curedPatientCount;
                }
            }

            // 固定病人获取
            divisor = GetDivisor(config.FixedPatientPool);
            // Fixed-pool counts are added onto the normal counts slot by slot, and are also summed
            // into count.
            int count = 0;
            for (int j = 0; j < config.FixedPatientPool.Count; j++)
            {
                RandomWeight info = config.FixedPatientPool[j];
                int curedPatientCount = (int)(onlineTimeSeconds * 60 / (config.FixedSpawnIntervalTime / 1000f) * info.Weight / divisor);
                curedPatientInfos[info.Value] += curedPatientCount;
                count += curedPatientCount;
            }

            // 通知治疗病人
            GameEvent.Send(PatientEvent.OnPatientCure, count);
            // The single event just before this loop carries the fixed-pool sum. The loop then
            // sends one event for each patient type with a nonzero combined count.
            for (int i = 0; i < curedPatientInfos.Length; i++)
            {
                if (curedPatientInfos[i] != 0)
                {
                    GameEvent.Send(PatientEvent.OnPatientCure, i, curedPatientInfos[i]);

                }
            }
        }

        private NeighborhoodUnlockLevelRewardConfig GetOfflineRewardConfig(LevelData levelData)
        {
            int mapID = levelData.MapID;
            // Searches from the map's own unlock level down to 1, and the first config whose
            // conditions pass is used. If level 4 fails and level 3 passes, level 3 is returned.
            for (int i = levelData.NeighborhoodUnlockLevel; i >= 1; i--)
            {
                // 从高向低寻找离线配置
                NeighborhoodUnlockLevelRewardConfig config = Singleton<ConfigProvider>.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(i, mapID);
                if(IsConditionMatch(config))
                {
                    return config;
                }
            }

            return null;
        }

        private bool IsConditionMatch(GameConfig.NeighborhoodUnlockLevelRewardConfig config)
        {
            for (int j = 0; j < config.OfflineRewardConditions.Count; j++)
            {
                OfflineRewardCondition condition = config.OfflineRewardConditions[j];
                // Each condition needs the SimulateDirector count for its zone type and level to
                // reach Count. A config with no conditions always matches.
                if (Singleton<SimulateDirector>.Instance.GetZoneCountByBaseIDAndFacilityAvgLevel(condition.ZoneTypeID, condition.Level) < condition.Count)
                {
                    return false;
                }
            }

            return true;
        }

        private int GetDivisor(List<RandomWeight> patientPool)
        {
            // The sum of the weights, which is 0 for an empty pool; the normal-pool branch above
            // is skipped in that case.
            int total = 0;
            foreach (RandomWeight item in patientPool)
            {
                total += item.Weight;
            }

            return total;
        }
        #endregion

        #region Neighborhood
        public int NeighborhoodUnlockLevel => _curLevelData.NeighborhoodUnlockLevel;

        /// <summary>
        /// 社区解锁等级加一
        /// </summary>
        public void AddNeighborhoodUnlockLevel()
        {
            // TryToLevelUpHospital raises this one step at a time, and there is no upper bound
            // here. IsAllNeighborhoodUnlockInCurMap reports when no config exists for the next
            // level.
            _curLevelData.NeighborhoodUnlockLevel++;
            GameEvent.Send(HospitalEvent.OnNeighborhoodUnlock);
        }

        public bool IsAllNeighborhoodUnlockInCurMap()
        {
            // Everything counts as unlocked once no config exists for the next unlock level.
            GameConfig.NeighborhoodUnlockLevelRewardConfig cfg = ConfigQueryHelp.GetNeighborhoodUnlockLevelRewardConfig(this.NeighborhoodUnlockLevel + 1);
            return cfg == null;
        }
        #endregion

        #region load
        /// <summary>
        /// 玩家ID
        /// </summary>
        public string UserID { get; set; }
        public int CurMapID => _playerData.MapID;
        public Map MapConfig => _mapConfig;

        public long GameLastSaveTime => _playerData.GameLastSaveTime;

        public LevelData CurLevelData => _curLevelData;
        public List<DepartmentLevelRewardConfig> DepartmentLevelRewardConfigs => _departmentLevelRewardConfigs;

        public override void Init()
        {
            GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
            GameEvent.AddEventListener(HospitalEvent.OnGameStart, OnGameStart);
            // A save reload reuses OnStart, so the reloaded save replaces _playerData and the
            // current LevelData just as at startup.
            GameEvent.AddEventListener(AppEvent.OnSaveDataReload, OnStart);
        }

        public override void OnStart()
        {
            SetPlayerSaveData(GameSystemLocator.SaveDataSystem.CurData);
        }

        public void SetPlayerSaveData(PlayerSaveData data)
        {
            _playerData = data;
            // If the save has no entry for the current map, _curLevelData stays null; the error is
            // logged and loading continues into UpdateMapConfig.
            if (!_playerData.LevelDatas.TryGetValue(data.MapID, out _curLevelData))
            {
                Log.Error($"There is no level data for map {data.MapID}");
            }

            UpdateMapConfig();
        }

        private void OnWillChangeMap(int mapID)
        {
            // Changes only the map ID and LevelData. _mapConfig and the unlocked illness set stay
            // as they were until UpdateMapConfig runs again, either from OnGameStart or
            // SetPlayerSaveData.
            _playerData.MapID = mapID;
            if (!_playerData.LevelDatas.TryGetValue(mapID, out _curLevelData))
            {
                Log.Error($"There is no level data for map {_playerData.MapID}");
            }
        }

        private void OnGameStart()
        {
            // The map config is loaded first. The reward list and idle gains depend on CurMapID,
            // and the red dot runs last, after the reward list is filled.
            UpdateMapConfig();
            UpdateDepartmentLevelRewardConfigs();
            CalculateIdleGainsScore();
            // The loop uses SimulateDirector's token, so cancelling that token stops the idle
            // gold.
            CalculateIdleGainsAsyncTask(SimulateDirector.CancelToken).Forget();
            AutoClaimIdleGainsCurePatient();
            RefreshLevelRewardRedDotState();
        }

        private void UpdateMapConfig()
        {
            _mapConfig = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(CurMapID);
            
            _unlockedIllnessID.Clear();
            // Marks every illness whose unlock level the hospital has already reached, so
            // CheckNewIllnessUnlock announces only illnesses reached after this point.
            for(int i = 0; i < _mapConfig.PatientUnlockList.Count; i++)
            {
                if(_mapConfig.PatientUnlockList[i].UnlockLevel <= _curLevelData.HospitalLevel)
                {
                    _unlockedIllnessID.Add(_mapConfig.PatientUnlockList[i].ID);
                }
            }
        }

        private void UpdateDepartmentLevelRewardConfigs()
        {
            _departmentLevelRewardConfigs.Clear();
            List<DepartmentLevelRewardConfig> configs = Singleton<ConfigProvider>.Instance.Tables.DepartmentLevelRewardTable.DataList;
            for(int i = 0; i < configs.Count; i++)
            {
                // Keeps only the rows for the current map, in table order; that order fixes the
                // index-to-bit mapping used for level rewards.
                if(configs[i].MapID == CurMapID)
                {
                    _departmentLevelRewardConfigs.Add(configs[i]);
                }
            }
        }
        #endregion

        #region Staff
        public StaffData GetStaffData(int zoneID, int staffIndex)
        {
            // Returns null when the zone is not unlocked or when no staff member is at that index.
            if (!_curLevelData.Zones.TryGetValue(zoneID, out ZoneData zone))
            {
                return null;
            }

            if(!zone.StaffDatas.TryGetValue(staffIndex, out StaffData staff))
            {
                return null;
            }

            return staff;
        }

        public bool RecruitStaff(int zoneID, StaffData data)
        {
            if (!_curLevelData.Zones.TryGetValue(zoneID, out ZoneData zone))
            {
                return false;
            }

            // TryAdd keeps an existing staff member, so recruiting into an occupied index returns
            // false and changes nothing.
            return zone.StaffDatas.TryAdd(data.IndexInZone, data);
        }

        /// <summary>
        /// 新手赠送，给服务台赠送员工
        /// </summary>
        public bool GiveFreeStaff(int zoneID)
        {
            // Builds fixed starter staff at index 0; the name IDs depend on whether the current
            // map is 1.
            StaffData staffData = new StaffData();
            staffData.IndexInZone = 0;
            staffData.AppearanceID = 6;
            if(GameSystemLocator.PlayerSystem.CurMapID == 1)
            {
                staffData.FirstNameID = 154;
                staffData.FamilyNameID = 351;
            }
            else
            {
                staffData.FirstNameID = 152;
                staffData.FamilyNameID = 349;
            }
            
            staffData.RankType = 1;
            staffData.Level = 1;
            staffData.TrainingID = 6;

            return RecruitStaff(zoneID, staffData);
        }
        #endregion

        #region Zone
        /// <summary>
        /// 该区域是否在建造中
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsZoneInBuilding(int id)
        {
            if (_curLevelData.BuildingTasks.TryGetValue(id, out long _))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 该区域是否等待剪彩
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsZonePendingRibbonCutting(int id)
        {
            if(_curLevelData.PenidngRibbonCuttingZones.Contains(id))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 区域等待剪彩
        /// </summary>
        /// <param name="id"></param>
        public void AddZoneToPendingRibbonCutting(int id)
        {
            // Moving a zone from building to pending ribbon cutting drops its build end time.
            _curLevelData.BuildingTasks.Remove(id);
            _curLevelData.PenidngRibbonCuttingZones.Add(id);
        }

        public bool IsZoneUnlocked(int zoneID)
        {
            return _curLevelData.Zones.TryGetValue(zoneID, out ZoneData _);
        }

        /// <summary>
        /// 区域剪彩
        /// </summary>
        /// <param name="zoneID"></param>
        public void UnlockZoneAfterCutting(int zoneID)
        {
            _curLevelData.PenidngRibbonCuttingZones.Remove(zoneID);
            _playerData.UnlockZone(_curLevelData, zoneID);
        }

        public Dictionary<int, long> GetBuildingTask()
        {
            // Returns the live dictionary, not a copy, so changes made by the caller change the
            // save.
            return _curLevelData.BuildingTasks;
        }

        public long GetBuildingTaskEndTimestamp(int zoneID)
        {
            if (_curLevelData.BuildingTasks.TryGetValue(zoneID, out long timestamp))
            {
                return timestamp;
            }

            // 0 means the zone has no build in progress.
            return 0;
        }

        /// <summary>
        /// 为区域添加经验
        /// </summary>
        /// <param name="exp"></param>
        public void AddExpToZone(int zoneID, int exp)
        {
            if (_curLevelData.Zones.TryGetValue(zoneID, out ZoneData zone))
            {
                zone.Exp += exp;
            }
        }

        /// <summary>
        /// 尝试扣除经验升级区域等级
        /// </summary>
        /// <param name="zone"></param>
        public bool UpgradeZone(Zone zone)
        {
            if(!_curLevelData.Zones.TryGetValue(zone.Id, out ZoneData zoneData))
            {
                return false;
            }

            // The config row for the level being left supplies the function to unlock and the
            // reputation.
            ZoneLevelConfig cfg = Singleton<ConfigProvider>.Instance.Tables.ZoneLevelConfigTable.Get(zone.BaseID, zoneData.Level);
            if(cfg == null)
            {
                return false;
            }

            // 扣除经验并升级
            zoneData.Exp -= zone.MaxExp;
            // The exp spent is zone.MaxExp; 120 exp with a MaxExp of 100 leaves 20.
            zoneData.Level++;

            // 执行升级操作
            if (cfg.UnlockFunction != ZoneFunctionType.None)
            {
                zoneData.Functions.Add((int)cfg.UnlockFunction);
                GameEvent.Send(ZoneEvent.OnNewFunctionUnlock, zone.Id, cfg.UnlockFunction);
            }

            // 增加医院声望
            if (cfg.Reputation != 0)
            {
                // Reputation is added as hospital exp, which TryToLevelUpHospital turns into
                // levels one for one.
                AddExpAndTryLevelUp(cfg.Reputation);
            }

            return true;
        }

        /// <summary>
        /// 获取区域数据
        /// </summary>
        public ZoneData GetZoneData(int zoneID)
        {
            if (_curLevelData.Zones.TryGetValue(zoneID, out var zone))
            {
                return zone;
            }

            return null;
        }

        /// <summary>
        /// 获取区域等级
        /// </summary>
        public int GetZoneLevel(int zoneID)
        {
            if (_curLevelData.Zones.TryGetValue(zoneID, out ZoneData zone))
            {
                return zone.Level;
            }

            return 0;
        }

        /// <summary>
        /// 获取区域当前经验
        /// </summary>
        public int GetZoneExp(int zoneID)
        {
            if (_curLevelData.Zones.TryGetValue(zoneID, out ZoneData zone))
            {
                return zone.Exp;
            }

            return 0;
        }

        public (int, int) GetZoneLevelAndExp(int zoneID)
        {
            if(_curLevelData.Zones.TryGetValue(zoneID, out ZoneData zone))
            {
                return (zone.Level, zone.Exp);
            }

            // A missing zone reads as level 1 with 0 exp, while GetZoneLevel returns 0 for the
            // same case.
            return (1, 0);
        }

        /// <summary>
        /// 获取区域已解锁的功能列表
        /// </summary>
        public List<ZoneFunctionType> GetZoneFunctionTypes(int zoneID)
        {
            if (_curLevelData.Zones.TryGetValue(zoneID, out ZoneData zone))
            {
                // Builds a new list on each call, converting the stored ints to the enum. Returns
                // null when the zone is missing.
                List<ZoneFunctionType> functions = new List<ZoneFunctionType>(zone.Functions.Count);
                for (int i = 0; i < zone.Functions.Count; i++)
                {
                    functions.Add((ZoneFunctionType)zone.Functions[i]);
                }

                return functions;
            }

            return null;
        }

        /// <summary>
        /// 获取区域已解锁的功能数量
        /// </summary>
        public int GetZoneFunctionCount(int zoneID)
        {
            if (_curLevelData.Zones.TryGetValue(zoneID, out ZoneData zone))
            {
                return zone.Functions.Count;
            }

            return 0;
        }

        public void SetRapidResponseModeExpireTime(int zoneID, long expireTime)
        {
            if (!_curLevelData.Zones.TryGetValue(zoneID, out ZoneData data))
            {
                return;
            }

            // A missing zone is ignored without error, and the getter below reports 0 for it.
            data.RapidResponseModeExpireTime = expireTime;
        }

        public long GetRapidResponseModeExpireTime(int zoneID)
        {
            if (!_curLevelData.Zones.TryGetValue(zoneID, out ZoneData data))
            {
                return 0;
            }

            return data.RapidResponseModeExpireTime;
        }
        #endregion
    }
}
