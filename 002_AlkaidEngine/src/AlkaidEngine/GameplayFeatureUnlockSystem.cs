/*
 * Tracks which gameplay features from GameplayUnlockTable are unlocked, and unlocks more as
 * progress changes. Init subscribes to guide completion, neighbourhood unlock, game start and
 * hospital level-up events, and each of these re-runs TryUnlock. OnStart marks every configured
 * feature as locked, then silently unlocks whatever current progress already allows. A feature
 * that has been unlocked is never set back to locked.
 */
using System.Collections.Generic;

namespace AlkaidEngine
{
    [SystemPriority(110)]
    public class GameplayFeatureUnlockSystem : GameSystem
    {
        private Dictionary<GameConfig.GameplayFeatureType, bool> _featureUnlockDict =
            new Dictionary<GameConfig.GameplayFeatureType, bool>();

        public override void Init()
        {
            GameEvent.AddEventListener(HospitalEvent.OnGuideCompleted, OnGuideCompleted);
            GameEvent.AddEventListener(HospitalEvent.OnNeighborhoodUnlock, OnNeighborhoodUnlock);
            GameEvent.AddEventListener(HospitalEvent.OnGameStart, OnGameStart);
            GameEvent.AddEventListener(HospitalEvent.OnHospitalLevelUp, OnHospitalLevelUP);
        }

        public override void OnStart()
        {
            InitFeatureUnlockDict();
            TryUnlock(false);
        }

        public bool IsUnlock(GameConfig.GameplayFeatureType featureType)
        {
            // This uses the indexer, so a feature type not listed in GameplayUnlockTable, or any
            // call before OnStart, throws instead of returning false.
            return _featureUnlockDict[featureType];
        }

        public void TryUnlock(bool triggerEvent = true)
        {
            foreach (var config in GameBase.Singleton<ConfigProvider>.Instance.Tables.GameplayUnlockTable.DataList)
            {
                // TryGetValue leaves isUnlock false for a missing key, so entries not yet in the
                // dictionary are checked too.
                _featureUnlockDict.TryGetValue(config.Id, out var isUnlock);
                if (isUnlock) continue;

                var canUnlock = CheckCondition(config);
                if (canUnlock)
                {
                    _featureUnlockDict[config.Id] = true;
                    // With triggerEvent false, as at start-up and on OnGameStart, features the
                    // player has already earned unlock without the event or FeatureUnlockView.
                    if (triggerEvent)
                    {
                        TriggerEvent(config);

                        if (config.ShowMessageBox)
                            ModuleLocator.UI.ShowUI<FeatureUnlockView>(config);
                    }
                }
            }
        }

        private void InitFeatureUnlockDict()
        {
            foreach (var config in GameBase.Singleton<ConfigProvider>.Instance.Tables.GameplayUnlockTable.DataList)
                _featureUnlockDict.TryAdd(config.Id, false);
        }

        private bool CheckCondition(GameConfig.GameplayUnlockConfig config)
        {
            var playerSystem = GameSystemLocator.PlayerSystem;

            // A feature on a later map stays locked. A feature on an earlier map passes, because
            // the neighbourhood and hospital level tests apply only to the current map. With MapId
            // 1, CurMapID 1, NeighborhoodLevel 3 and an unlock level of 2, this returns false.
            if (config.MapId > playerSystem.CurMapID)
                return false;

            if (config.MapId == playerSystem.CurMapID &&
                config.NeighborhoodLevel > playerSystem.CurLevelData.NeighborhoodUnlockLevel)
                return false;

            var guideSystem = GameSystemLocator.GuideSystem;
            // A GuideModule of 0 means no guide is required; any other value must name a completed
            // guide, whatever the map.
            if (config.GuideModule != 0 &&
                !guideSystem.IsGuideCompleted((GuideModuleType)config.GuideModule))
                return false;


            if (config.MapId == playerSystem.CurMapID &&
                config.HospitalLevel != 0 &&
                playerSystem.CurLevelData.HospitalLevel < config.HospitalLevel)
                return false;

            return true;
        }

        private void TriggerEvent(GameConfig.GameplayUnlockConfig config)
        {
            GameEvent.Send(HospitalEvent.GameplayFeatureUnlock, config);
        }

        private void OnGuideCompleted()
        {
            TryUnlock();
        }

        private void OnNeighborhoodUnlock()
        {
            TryUnlock();
        }

        private void OnGameStart()
        {
            TryUnlock(false);
        }

        private void OnHospitalLevelUP()
        {
            TryUnlock();
        }
    }
}
