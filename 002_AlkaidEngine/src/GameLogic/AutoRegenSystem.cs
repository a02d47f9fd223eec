/*
 * Once per second of game time, grants items listed in the auto-regen table. Each entry must have
 * an unlocked feature and a current count below UpLimit. The current time is compared with a
 * per-entry timestamp kept in save data, and items are added for the elapsed intervals. Timestamps
 * are seeded on first sight and reset to now after a grant. Soda also resets its timestamp when
 * its count falls from the limit or above to below it, using the count captured by the
 * pending-changed event.
 */
using System;
using System.Collections.Generic;
using AlkaidEngine;
using GameConfig;

namespace GameLogic
{
    [UpdateAttribute]
    [SystemPriorityAttribute(100)]
    public class AutoRegenSystem : GameSystem
    {
        private PlayerSaveData _saveData;
        /// <summary>
        /// Starts at 1.0 so the first OnUpdate runs the check at once.
        /// </summary>
        private float _accumulatedTime = 1.0f;
        /// <summary>
        /// Filled by OnSodaPendingChanged, so that event must fire before OnSodaChanged for this to
        /// hold the count before the change.
        /// </summary>
        private int _sodaCountBeforeChanged;

        public override void Init()
        {
            GameEvent.AddEventListener(ItemEvent.OnSodaChanged, OnSodaChanged);
            GameEvent.AddEventListener(ItemEvent.OnSodaPendingChanged, OnSodaPendingChanged);
            // A save reload re-runs OnStart so _saveData points at the new data.
            GameEvent.AddEventListener(AppEvent.OnSaveDataReload, OnStart);
        }
        
        public override void OnStart()
        {
            _saveData = GameSystemLocator.SaveDataSystem.CurData;
        }
        
        public override void OnUpdate()
        {
            _accumulatedTime += GameTime.DeltaTime;
            if (_accumulatedTime < 1.0f)
            {
                return;
            }
            // Reset rather than reduced by 1, so the surplus is dropped. For example, after 1.3 s
            // the next check comes a full second later.
            _accumulatedTime = 0.0f;
            
            List<AutoRegenConfig> needRegenItemList = GameBase.Singleton<ConfigProvider>.Instance.Tables.AutoRegenTable.DataList;
            GameplayFeatureUnlockSystem featureUnlockSystem = GameSystemLocator.GameplayFeatureUnlockSystem;
            long currentTime = TimeUtil.GetCurrentTimestampInSeconds();

            for (int i = 0; i < needRegenItemList.Count; i++)
            {
                AutoRegenConfig config = needRegenItemList[i];
                // 判断生成条件
                if (!featureUnlockSystem.IsUnlock(config.DependencyFeature)) {
                    continue;
                }
                
                int upLimit = config.UpLimit;
                long curItemCount = GameSystemLocator.PlayerSystem.GetItemCount(config.ItemID);
                if (curItemCount >= upLimit) {
                    continue;
                }
                
                // 获取生成参数
                long lastRegenTime; 
                if (!_saveData.AutoRegenTimeStamps.TryGetValue((int)config.Id, out lastRegenTime)) {
                    // The first sighting seeds the timestamp with now, so counting starts now and
                    // earlier time is not counted.
                    lastRegenTime = currentTime;
                    _saveData.AutoRegenTimeStamps.Add((int)config.Id, lastRegenTime);
                }
                long deltaTime = currentTime - lastRegenTime;

                // 经过时间够长，生成物品
                if (deltaTime >= config.RegenerationInterval / 1000) {
                    RegenItem(config, deltaTime);
                    // Set to now, not advanced by the intervals used, so leftover time is lost.
                    // For example, 350 s with a 100 s interval grants 3 items and drops 50 s.
                    _saveData.AutoRegenTimeStamps[(int)config.Id] = currentTime;
                }
            }
        }

        /// <summary>
        /// Returns 0 when no timestamp is stored. The enum value is used as the key.
        /// </summary>
        public long GetAutoRegenTimeStamps(AutoRegenType type)
        {
            long value;
            _saveData.AutoRegenTimeStamps.TryGetValue((int)type, out value);
            return value;
        }
        
        private void RegenItem(AutoRegenConfig config, long deltaTime)
        {
            // Example: 350 s elapsed with a 100000 ms interval gives 3 items, then capped to the
            // room left below UpLimit.
            int needRegenCount = (int)(deltaTime / (config.RegenerationInterval / 1000));
            // The bounds are 0 and the room left below UpLimit, so the limit is never passed.
            needRegenCount = Math.Clamp(needRegenCount, 0, config.UpLimit - (int)GameSystemLocator.PlayerSystem.GetItemCount(config.ItemID));
            GameSystemLocator.PlayerSystem.AddItem(config.ItemID, needRegenCount);
        }

        /// <summary>
        /// OnUpdate skips full items without touching their timestamp, so the stored time goes
        /// stale. Without this reset, the first drop below the limit would grant soda at once
        /// instead of one interval later.
        /// </summary>
        private void OnSodaChanged()
        {
            AutoRegenConfig config = GameBase.Singleton<ConfigProvider>.Instance.Tables.AutoRegenTable.Get(AutoRegenType.Soda);
            long curCount = GameSystemLocator.PlayerSystem.Soda;
            
            // 如果变化前碳酸饮料全部购买，且变化后不足以全部购买
            if (_sodaCountBeforeChanged >= config.UpLimit && curCount < config.UpLimit) {
                // 更新碳酸饮料生成的基准时间
                long curTime = TimeUtil.GetCurrentTimestampInSeconds();
                if (!_saveData.AutoRegenTimeStamps.TryGetValue((int)config.Id, out _)) {
                    _saveData.AutoRegenTimeStamps.Add((int)config.Id, curTime);
                }
                else {
                    _saveData.AutoRegenTimeStamps[(int)config.Id] = curTime;
                }
            }
        }

        private void OnSodaPendingChanged()
        {
            // Snapshot taken before the soda count changes.
            _sodaCountBeforeChanged = (int)GameSystemLocator.PlayerSystem.Soda;
        }
    }
}
