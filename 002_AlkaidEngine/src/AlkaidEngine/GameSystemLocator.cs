/*
 * Holds one static instance of each game system and starts them in a fixed sequence. Init gathers
 * the instances into a list and sorts it by each type's SystemPriorityAttribute. It then calls
 * Init on every system, subscribes the frame callbacks that each type's attributes ask for, and
 * finally calls OnStart on every system. Because these are three separate passes, any system's
 * OnStart can rely on every other system's Init having run; for example, event listeners
 * registered in Init are in place before OnStart code fires events. Other code reaches the systems
 * through the public static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AlkaidEngine.Utility;
using GameLogic;
using UnityEngine.Events;

namespace AlkaidEngine
{
    /// <summary>
    /// 系统更新入口
    /// </summary>
    public class GameSystemLocator
    {
        //所有的游戏系统，显性声明
        public static readonly AutoRegenSystem AutoRegenSystem = new AutoRegenSystem();
        public static readonly CameraSystem CameraSystem = new CameraSystem();
        public static readonly CanvasMonitorSystem CanvasMonitorSystem = new CanvasMonitorSystem();
        public static readonly CleanDispatchSystem CleanDispatchSystem = new CleanDispatchSystem();
        public static readonly CycleEventSystem CycleEventSystem = new CycleEventSystem();
        public static readonly IllnessDebugSystem IllnessDebugSystem = new IllnessDebugSystem();
        public static readonly DialogBubbleSystem DialogBubbleSystem = new DialogBubbleSystem();
        public static readonly DialogueSystem DialogueSystem = new DialogueSystem();
        public static readonly DynamicMaterialSystem DynamicMaterialSystem = new DynamicMaterialSystem();
        public static readonly FacilitySelectionEffectSystem FacilitySelectionEffectSystem = new FacilitySelectionEffectSystem();
        public static readonly FloatingTextSystem FloatingTextSystem = new FloatingTextSystem();
        public static readonly GameplayFeatureUnlockSystem GameplayFeatureUnlockSystem = new GameplayFeatureUnlockSystem();
        public static readonly GuideSystem GuideSystem = new GuideSystem();
        public static readonly HospitalDispatchSystem HospitalDispatchSystem = new HospitalDispatchSystem();
        public static readonly IllnessSystem IllnessSystem = new IllnessSystem();
        public static readonly InputSystem InputSystem = new InputSystem();
        public static readonly MissionSystem MissionSystem = new MissionSystem();
        public static readonly OfflineRewardSystem OfflineRewardSystem = new OfflineRewardSystem();
        public static readonly PatientSystem PatientSystem = new PatientSystem();
        public static readonly PatientSpawnSystem PatientSpawnSystem = new PatientSpawnSystem();
        public static readonly PlayerSystem PlayerSystem = new PlayerSystem();
        public static readonly PopupNotificationSystem PopupNotificationSystem = new PopupNotificationSystem();
        public static readonly RandomNamingSystem RandomNamingSystem = new RandomNamingSystem();
        public static readonly RedDotSystem RedDotSystem = new RedDotSystem();
        public static readonly RewardAnimationSystem RewardAnimationSystem = new RewardAnimationSystem();
        public static readonly SaveDataSystem SaveDataSystem = new SaveDataSystem();
        public static readonly SharedFacilitySystem SharedFacilitySystem = new SharedFacilitySystem();
        public static readonly ShopSystem ShopSystem = new ShopSystem();
        public static readonly SkillResearchSystem SkillResearchSystem = new SkillResearchSystem();
        public static readonly StaffRecruitmentSystem StaffRecruitmentSystem = new StaffRecruitmentSystem();
        public static readonly StaffToiletDispatchSystem StaffToiletDispatchSystem = new StaffToiletDispatchSystem();
        public static readonly StaffTrainingSystem StaffTrainingSystem = new StaffTrainingSystem();
        public static readonly StateBarSystem StateBarSystem = new StateBarSystem();
        public static readonly WarningMsgSystem WarningMsgSystem = new WarningMsgSystem();
        public static readonly ZonePendingBuildSystem ZonePendingBuildSystem = new ZonePendingBuildSystem();

        /// <summary>
        /// Filled by Init and then replaced by the sorted copy; its order decides the order of the
        /// Init, scheduling and OnStart passes.
        /// </summary>
        private static List<GameSystem> _gameSystems = new List<GameSystem>();

        /// <summary>
        /// Sorts in ascending order of SystemPriority. LINQ OrderBy is stable, so systems with
        /// equal priority keep the order in which Init added them. For example,
        /// GameplayFeatureUnlockSystem, marked 110, moves behind every system whose priority is
        /// lower.
        /// </summary>
        private static void SortGameSystemsByPriority()
        {
            _gameSystems = _gameSystems
                .OrderBy(system =>
                {
                    var attr = (SystemPriorityAttribute)Attribute.GetCustomAttribute(
                        system.GetType(), typeof(SystemPriorityAttribute));
                    // GetCustomAttribute returns null when the type has no such attribute, and the
                    // ?? turns that into priority 0.
                    return attr?.Priority ?? 0;
                })
                .ToList();
        }

        /// <summary>
        /// Subscribes a system's callbacks to MonoEventDriver according to attributes on its
        /// runtime type; a system with none of these attributes gets no per-frame calls.
        /// </summary>
        private static void ScheduleSystemUpdate(GameSystem system)
        {
            if (HasAttribute<UpdateAttribute>(system.GetType()))
                MonoEventDriver.AddUpdateListener(system.OnUpdate);

            if (HasAttribute<LateUpdateAttribute>(system.GetType()))
                MonoEventDriver.AddLateUpdateListener(system.OnLaterUpdate);

            if (HasAttribute<FixedUpdateAttribute>(system.GetType()))
                MonoEventDriver.AddUpdateListener(system.OnFixedUpdate);
        }

        private static bool HasAttribute<T>(Type type) where T : Attribute
        {
            // A missing attribute gives null, so the is-check returns false.
            return Attribute.GetCustomAttribute(type, typeof(T)) is T;
        }


        /// <summary>
        /// This appends to the existing list, so it is run once; a repeat call would add every
        /// system a second time.
        /// </summary>
        public static void Init()
        {
            // The add order only matters for systems with equal priority, because the stable sort
            // below keeps that order for them.
            _gameSystems.Add(AutoRegenSystem);
            _gameSystems.Add(CameraSystem);
            _gameSystems.Add(CanvasMonitorSystem);
            _gameSystems.Add(CleanDispatchSystem);
            _gameSystems.Add(CycleEventSystem);
            _gameSystems.Add(IllnessDebugSystem);
            _gameSystems.Add(DialogBubbleSystem);
            _gameSystems.Add(DialogueSystem);
            _gameSystems.Add(DynamicMaterialSystem);
            _gameSystems.Add(FacilitySelectionEffectSystem);
            _gameSystems.Add(FloatingTextSystem);
            _gameSystems.Add(GameplayFeatureUnlockSystem);
            _gameSystems.Add(GuideSystem);
            _gameSystems.Add(HospitalDispatchSystem);
            _gameSystems.Add(IllnessSystem);
            _gameSystems.Add(InputSystem);
            _gameSystems.Add(MissionSystem);
            _gameSystems.Add(OfflineRewardSystem);
            _gameSystems.Add(PatientSystem);
            _gameSystems.Add(PatientSpawnSystem);
            _gameSystems.Add(PlayerSystem);
            _gameSystems.Add(PopupNotificationSystem);
            _gameSystems.Add(RandomNamingSystem);
            _gameSystems.Add(RedDotSystem);
            _gameSystems.Add(RewardAnimationSystem);
            _gameSystems.Add(SaveDataSystem);
            _gameSystems.Add(SharedFacilitySystem);
            _gameSystems.Add(ShopSystem);
            _gameSystems.Add(SkillResearchSystem);
            _gameSystems.Add(StaffRecruitmentSystem);
            _gameSystems.Add(StaffToiletDispatchSystem);
            _gameSystems.Add(StaffTrainingSystem);
            _gameSystems.Add(StateBarSystem);
            _gameSystems.Add(WarningMsgSystem);
            _gameSystems.Add(ZonePendingBuildSystem);

            // Sorting comes before the three passes so that all of them follow priority order.
            SortGameSystemsByPriority();

            // Every Init call completes before any subscription or OnStart call.
            for (var i = 0; i < _gameSystems.Count; i++) _gameSystems[i].Init();

            // Frame callbacks are subscribed in priority order after every system has been
            // initialised.
            for (var i = 0; i < _gameSystems.Count; i++) ScheduleSystemUpdate(_gameSystems[i]);

            // OnStart runs last, after every system is initialised and scheduled;
            // GameplayFeatureUnlockSystem.OnStart, for instance, reads PlayerSystem and
            // GuideSystem state at this point.
            for (var i = 0; i < _gameSystems.Count; i++) _gameSystems[i].OnStart();
        }
    }
}
