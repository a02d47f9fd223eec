/*
 * Decides when scripted tutorial flows start and records which ones have finished. Init builds a
 * fixed list of strong guide modules and a type-keyed table of weak ones, and hooks OnStart to the
 * save-data reload event. OnStart copies the saved completed ids and subscribes game-event
 * handlers only for guides not yet done. Each handler checks its trigger, stores any instigator
 * data, and calls TryToStartGuide, which allows one active strong guide at a time and only once
 * Enable is set. On completion the guide's id is saved, its listener is removed and the active
 * slot is cleared.
 */
using System;
using System.Collections.Generic;
using AlkaidEngine;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Sirenix.Utilities;
using UnityEngine;

[SystemPriority(100)]
public class GuideSystem : GameSystem
{
    /// <summary>
    /// In-memory copy of the saved completed ids for fast lookups; OnGuideModuleComplete appends to
    /// both this set and the save list.
    /// </summary>
    HashSet<int> _completedGuideModules;
    PlayerSaveData _saveData;
    /// <summary>
    /// TryToStartGuide scans this list linearly by ModuleType, so the order here is the search
    /// order.
    /// </summary>
    List<StrongGuideModule> _strongGuideModules;
    Dictionary<WeakGuideModuleType, WeakGuideModule> _weakGuideModules;
    /// <summary>
    /// Non-null while a strong guide runs; TryToStartGuide and nearly every trigger handler return
    /// early while it is set, which keeps strong guides from overlapping.
    /// </summary>
    private StrongGuideModule _curActiveStrongGuideModule;
    //传递的数据
    public Actor GuideInstigator;
    /// <summary>
    /// This field and the neighbouring instigator fields are set by the trigger handlers just
    /// before TryToStartGuide, so the started module's steps can read them (UrgeToUrinateGuideStep1
    /// reads GuideInstigator); nothing here clears them afterwards.
    /// </summary>
    public GameObject UIInstigator;
    public int InstigatorZoneID;
    /// <summary>
    /// Gates TryToStartGuide only, not weak guides; it starts false and OnGameWorldReady sets it
    /// true, so no strong guide can start before that event.
    /// </summary>
    public bool Enable;

    /// <summary>
    /// Modules are built once here, while OnStart is also registered to run again on every
    /// save-data reload so completion state follows the current save.
    /// </summary>
    public override void Init()
    {
        SetupStrongGuideModule();
        SetupWeakGuideModule();
        GameEvent.AddEventListener(AppEvent.OnSaveDataReload, OnStart);
    }

    void SetupStrongGuideModule()
    {
        _strongGuideModules = new List<StrongGuideModule>();
        //门诊指派引导
        _strongGuideModules.Add(new HospitalEntitleStrongGuideModule());
        //GPC建造引导
        _strongGuideModules.Add(new GpcConstructionStrongGuideModule());
        //开场前GPC剧情
        _strongGuideModules.Add(new OpeningStoryStrongGuideModule());
        //药房建造引导
        _strongGuideModules.Add(new PharmacyNeededStrongGuideModule());
        //药房建造完毕
        _strongGuideModules.Add(new PharmacyBuiltStrongGuideModule());
        //政府补贴引导
        _strongGuideModules.Add(new GovernmentSubsidyStrongGuideModule());
        //员工发展引导
        _strongGuideModules.Add(new StaffDevelopmentStrongGuide());
        //员工培养引导
        _strongGuideModules.Add(new StaffTrainingStrongGuideModule());
        //问诊台建设引导
        _strongGuideModules.Add(new TriageExpansionGuideModule());
        //领取治愈奖励
        _strongGuideModules.Add(new ClaimCuredRewardStrongGuideModule());
        //药房剪彩引导
        _strongGuideModules.Add(new PharmacyRibbonCuttingStrongGuideModule());                
        //治愈类任务引导（指导病人怎么去药房）
        _strongGuideModules.Add(new CuredMissionStrongGuideModule());
        //完成第一条任务线引导
        _strongGuideModules.Add(new CuredMissionCompleteStrongGuideModule());
        // 新病人意识引导
        _strongGuideModules.Add(new NewPatientAwarenessStrongGuideModule());
        //药房建造完成台词播完后的演出
        _strongGuideModules.Add(new PharmacyBuiltCompleteStrongGuideModule());
        _strongGuideModules.Add(new TasksAndDistrictsStrongGuideModule());
        _strongGuideModules.Add(new UrgeToUrinateStrongGuideModule());
        _strongGuideModules.Add(new DoctorTiredStrongGuideModule());
        _strongGuideModules.Add(new SodaStormStrongGuideModule());
        _strongGuideModules.Add(new CrazyFluStrongGuideModule());
        _strongGuideModules.Add(new NewDTFunctionGuideModule());
        _strongGuideModules.Add(new UnlockNewMapStrongGuideModule());
        _strongGuideModules.Add(new SkillTrainingStrongGuideModule());
        _strongGuideModules.Add(new SkillResearchStrongGuideModule());
        _strongGuideModules.Add(new ResearchPointClaimStrongGuideModule());
        _strongGuideModules.Add(new CleanUpStrongGuideModule());
    }

    void SetupWeakGuideModule()
    {
        _weakGuideModules = new Dictionary<WeakGuideModuleType, WeakGuideModule>();
        _weakGuideModules.Add(WeakGuideModuleType.OpenMissionView,new OpenMissionViewWeakGuideModule());
        _weakGuideModules.Add(WeakGuideModuleType.MissionWeakGuide, new MissionWeakGuideModule());
        _weakGuideModules.Add(WeakGuideModuleType.ZoneBuildWeakGuide, new ZoneBuildWeakGuideModule());
    }

    public override void OnStart()
    {
        _saveData = GameSystemLocator.SaveDataSystem.CurData;
        // The set is rebuilt from the save each time OnStart runs, so a reloaded save brings its
        // own completed ids.
        _completedGuideModules = new HashSet<int>(_saveData.CompletedGuideModules);
        GameEvent.AddEventListener(AppEvent.GameWorldReady, OnGameWorldReady);
        // The logged text says that overwriting the save can make AddGameEvent throw; the
        // exception is swallowed, and any registrations after the throwing one are skipped.
        try
        {
            AddGameEvent();
        }
        catch (Exception e)
        {
            Log.Info("重新覆盖存档，可以导致这里抛异常");
        }
    }

    /// <summary>
    /// Weak guides ignore Enable and any active strong guide; an unregistered type does nothing.
    /// </summary>
    public void TryToStartWeakGuide(WeakGuideModuleType moduleType)
    {
        if (_weakGuideModules.TryGetValue(moduleType, out WeakGuideModule weakGuideModule))
        {
            weakGuideModule.TryStartGuide();
        }
    }
    
    /// <summary>
    /// Returns true only when a module was actually started. A module whose CanCompleteDirectly is
    /// true is marked done without playing and the method returns false; for example, UnlockNewMap
    /// on map 2 is completed here and the caller sees false.
    /// </summary>
    public bool TryToStartGuide(GuideModuleType moduleType)
    {
        if (!Enable)
        {
            return false;
        }
        if (_curActiveStrongGuideModule != null)
        {
            return false;
        }
        if (_completedGuideModules.Contains((int)moduleType))
        {
            return false;
        }
        foreach (var strongGuideModule in _strongGuideModules)
        {
            if (strongGuideModule.ModuleType == moduleType)
            {
                // Set before ModuleComplete or StartGuide so that OnGuideModuleComplete can read
                // this module's type to remove its listener.
                _curActiveStrongGuideModule = strongGuideModule;
                // Direct completion ends with OnGuideModuleComplete, which already clears the
                // active slot; the loop then keeps scanning and falls through to return false.
                if (strongGuideModule.CanCompleteDirectly())
                {
                    BIReporter.OnEvent_guide_begin((int)strongGuideModule.ModuleType);
                    strongGuideModule.ModuleComplete();
                }
                else if (strongGuideModule.IsPrepare())
                {
                    // A prepared module runs its steps and stays the active guide until it
                    // completes; an unprepared one is left for a later trigger.
                    _curActiveStrongGuideModule.StartGuide();
                    return true;
                }
            }
        }
        // Reached when no module matches, when the match was not prepared, or when it completed
        // directly.
        _curActiveStrongGuideModule = null;
        return false;
    }

    public bool IsGuiding()
    {
        return _curActiveStrongGuideModule != null;
    }

    /// <summary>
    /// Listener removal uses the active module's type rather than the parameter, so this relies on
    /// the completing module being the active one, which TryToStartGuide ensures before any step
    /// can run.
    /// </summary>
    public void OnGuideModuleComplete(GuideModuleType moduleType)
    {
        _saveData.CompletedGuideModules.Add((int)moduleType);
        _completedGuideModules.Add((int)moduleType);
        GameSystemLocator.SaveDataSystem.SetDataDirty();
        //移除事件监听
        RemoveGameEvent(_curActiveStrongGuideModule.ModuleType);
        _curActiveStrongGuideModule = null;
        // Sent after the active slot is cleared, so handlers of this event see no running guide
        // and may start another.
        GameEvent.Send(HospitalEvent.OnGuideCompleted);
    }

    /// <summary>
    /// Tries guides in a fixed priority order and stops at the first one that starts. Only when
    /// none of the first five starts and the hospital level is 6 or more is the new-patient guide
    /// tried; at level 5 nothing further happens.
    /// </summary>
    public void TryToStartUnCompletedGuide()
    {
        if (TryToStartGuide(GuideModuleType.HospitalEntitle))
        {
            return;
        }
        if (TryToStartGuide(GuideModuleType.GPCConstructionGuide))
        {
            return;
        }
        //开场引导
        if (TryToStartGuide(GuideModuleType.OpeningStory))
        {
            return;
        }
        //是否有未完成的诊疗类任务线
        if (TryToStartGuide(GuideModuleType.CuredMissionComplete))
        {
            return;
        }
        if (TryToStartGuide(GuideModuleType.TriageExpansion))
        {
            return;
        }
        //医院等级达到6级后，尝试新病人意识引导
        if (GameSystemLocator.PlayerSystem.HospitalLevel >= 6)
        {
            TryToStartGuide(GuideModuleType.NewPatientAwareness);
            return;
        }

    }

    public bool IsGuideCompleted(GuideModuleType type)
    {
        return _completedGuideModules.Contains((int)type);
    }

    /// <summary>
    /// Steps call this to advance; with no active guide it does nothing.
    /// </summary>
    public void CompleteCurGuideStep()
    {
        _curActiveStrongGuideModule?.CompleteCurGuideStep();
    }

    #region 强引导的调用

    /// <summary>
    /// Handles only zone 301101 and only while no strong guide runs. The zone's state picks the
    /// guide: pending ribbon cutting starts ribbon cutting, unlocked starts the built guide, and
    /// any other state starts the needed guide.
    /// </summary>
    void OnLackZone(int zoneId)
    {
        if (zoneId != 301101)
        {
            return;
        }
        if (_curActiveStrongGuideModule != null)
        {
            return;
        }
        //先判断是否未激活，是否未建造
        Zone pharmacy = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(zoneId);
        
        //如果再指派阶段自动激活
        if (pharmacy.ZoneState == ZoneState.E_PendingRibbonCutting)
        {
            TryToStartGuide(GuideModuleType.RoomRibbonCutting);
            return;
        }

        if (pharmacy.ZoneState == ZoneState.E_Unlocked)
        {
            TryToStartGuide(GuideModuleType.PharmacyBuilt);
            return;
        }
        TryToStartGuide(GuideModuleType.PharmacyNeeded);
    }

    /// <summary>
    /// Completion of zone 301101 is handled a frame later in OnPharmacyBuiltTask.
    /// </summary>
    void OnZoneBuildComplete(int zoneId)
    {
        if (zoneId != 301101)
        {
            return;
        }
        if (_curActiveStrongGuideModule != null)
        {
            return;
        }

        OnPharmacyBuiltTask().Forget();
    }

    /// <summary>
    /// Proceeds only if a strong guide became active during the awaited frame. Other views are then
    /// closed whatever guide is active, but only the pharmacy-needed guide is completed here,
    /// followed by a 0.3 s pause in unscaled time before ribbon cutting is tried.
    /// </summary>
    async UniTask OnPharmacyBuiltTask()
    {
        await UniTask.NextFrame();
        //兼容监听事件需要在某个commandProxy执行完后，至少下一帧
        if (_curActiveStrongGuideModule == null)
        {
            return;
        }
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        if (_curActiveStrongGuideModule is PharmacyNeededStrongGuideModule)
        {
            //如果是正确的强引导，那么就在正确的触发时机完成
            _curActiveStrongGuideModule.ModuleComplete();
            _curActiveStrongGuideModule = null;
            await UniTask.WaitForSeconds(0.3f, true);
            TryToStartGuide(GuideModuleType.RoomRibbonCutting);

        }
    }

    /// <summary>
    /// Runs on each level-mission update; it also skips when the main view is not open, so an
    /// update arriving while another window is shown starts nothing.
    /// </summary>
    private void OnMissionComplete()
    {
        if (_curActiveStrongGuideModule != null)
        {
            return;
        }
        //如果已完成，则不触发引导
        if (IsGuideCompleted(GuideModuleType.CuredMissionComplete))
        {
            return;
        }
        //避免引导中断
        if (!ModuleLocator.UI.HasWindow<GameMainView>())
        {
            return;
        }
        TryToStartGuide(GuideModuleType.CuredMissionComplete);
    }

    /// <summary>
    /// Only zone 101101 triggers this; its id is stored in InstigatorZoneID before the
    /// staff-training guide is tried.
    /// </summary>
    void OnQueueMaxLimit(int zoneID)
    {
        // ReSharper disable once ArrangeRedundantParentheses
        if  ( zoneID != 101101)
        {
            return;
        }

        if (_curActiveStrongGuideModule != null)
        {
            return;
        }

        InstigatorZoneID = zoneID;
        TryToStartGuide(GuideModuleType.StaffTraining);
    }

    /// <summary>
    /// The actor from the event is kept in GuideInstigator so the guide's first step can move the
    /// camera to it.
    /// </summary>
    void OnUrgeToUrinate(Actor actor)
    {
        if (_curActiveStrongGuideModule != null)
        {
            return;
        }

        GuideInstigator = actor;
        TryToStartGuide(GuideModuleType.UrgeToUrinate);
    }

    /// <summary>
    /// Same pattern as OnUrgeToUrinate: store the actor, then try the tired-doctor guide.
    /// </summary>
    void OnStaffTired(Actor actor)
    {
        if (_curActiveStrongGuideModule != null)
        {
            return;
        }

        GuideInstigator = actor;
        TryToStartGuide(GuideModuleType.DoctorTired);
    }

    /// <summary>
    /// The event's GameObject is kept in UIInstigator for the started guide's steps.
    /// </summary>
    void OnGovernmentSubsidies(GameObject go)
    {
        if (_curActiveStrongGuideModule != null)
        {
            return;
        }

        UIInstigator = go;
        TryToStartGuide(GuideModuleType.GovernmentSubsidy);
    }

    void OnStaffDevelopment(GameObject go)
    {
        if (_curActiveStrongGuideModule != null)
        {
            return;
        }

        UIInstigator = go;
        TryToStartGuide(GuideModuleType.StaffDevelopment);
    }

    /// <summary>
    /// Tried on every cure until the guide completes and its listener is removed.
    /// </summary>
    void OnPatientCured(Patient patient)
    {
        if (_curActiveStrongGuideModule != null)
        {
            return;
        }

        //如果引导的时机对了则立即触发
        //解锁时，引导也最多只会推荐触发一次
        TryToStartGuide(GuideModuleType.CuredMissionGuide);
    }

    #endregion
    /// <summary>
    /// The only place in this class that sets Enable.
    /// </summary>
    void OnGameWorldReady()
    {
        Enable = true;
    }
    /// <summary>
    /// Each listener is paired with one guide type and registered only while that guide is
    /// incomplete; RemoveGameEvent drops it when that guide completes. Zone-lack events stop
    /// arriving once the pharmacy-needed guide is done, even though OnLackZone can also start other
    /// guides.
    /// </summary>
    void AddGameEvent()
    {
        //如果药房引导未完成，则添加相关监听
        if (!IsGuideCompleted(GuideModuleType.PharmacyNeeded))
        {
            GameEvent.AddEventListener<int>(HospitalEvent.OnLackZone,OnLackZone);
        }
        //如果药房引导期间，建造完成，添加相关监听
        if (!IsGuideCompleted(GuideModuleType.PharmacyBuilt))
        {
            GameEvent.AddEventListener<int>(ZoneEvent.OnZoneBuildComplete, OnZoneBuildComplete);
        }
        //添加任务完成相关监听
        if (!IsGuideCompleted(GuideModuleType.CuredMissionComplete))
        {
            GameEvent.AddEventListener(MissionEvent.OnLevelMissionUpdate, OnMissionComplete);
        }
        //添加队列已满相关监听
        if (!IsGuideCompleted(GuideModuleType.StaffTraining))
        {
            GameEvent.AddEventListener<int>(HospitalEvent.OnQueueMaxLimit,OnQueueMaxLimit);
        }
        //添加政府补贴可用相关监听
        if (!IsGuideCompleted(GuideModuleType.GovernmentSubsidy))
        {
            GameEvent.AddEventListener<GameObject>(HospitalEvent.OnGovernmentSubsidies,OnGovernmentSubsidies);
        }
        //添加医生尿急相关监听
        if (!IsGuideCompleted(GuideModuleType.UrgeToUrinate))
        {
            GameEvent.AddEventListener<Actor>(HospitalEvent.OnUrgeToUrinate,OnUrgeToUrinate);
        }
        //添加员工累积相关监听
        if (!IsGuideCompleted(GuideModuleType.DoctorTired))
        {
            GameEvent.AddEventListener<Actor>(HospitalEvent.OnStaffTired,OnStaffTired);
        }
        //添加员工发展可用相关监听
        if (!IsGuideCompleted(GuideModuleType.StaffDevelopment))
        {
            GameEvent.AddEventListener<GameObject>(HospitalEvent.StaffDevelopment,OnStaffDevelopment);
        }
        //添加诊愈相关监听
        if (!IsGuideCompleted(GuideModuleType.CuredMissionGuide))
        {
            GameEvent.AddEventListener<Patient>(PatientEvent.OnPatientCure,OnPatientCured);
        }
        
    }

    /// <summary>
    /// Types without a listener match no case and nothing happens.
    /// </summary>
    void RemoveGameEvent(GuideModuleType moduleType)
    {
        switch (moduleType)
        {
            case GuideModuleType.PharmacyNeeded:
                GameEvent.RemoveEventListener<int>(HospitalEvent.OnLackZone,OnLackZone);
                break;
            case GuideModuleType.PharmacyBuilt:
                GameEvent.RemoveEventListener<int>(ZoneEvent.OnZoneBuildComplete, OnZoneBuildComplete);
                break;
            case GuideModuleType.CuredMissionComplete:
                GameEvent.RemoveEventListener(MissionEvent.OnLevelMissionUpdate, OnMissionComplete);
                break;
            case GuideModuleType.StaffTraining:
                GameEvent.RemoveEventListener<int>(HospitalEvent.OnQueueMaxLimit,OnQueueMaxLimit);
                break;
            case GuideModuleType.GovernmentSubsidy:
                GameEvent.RemoveEventListener<GameObject>(HospitalEvent.OnGovernmentSubsidies,OnGovernmentSubsidies);
                break;
            case GuideModuleType.UrgeToUrinate:
                GameEvent.RemoveEventListener<Actor>(HospitalEvent.OnUrgeToUrinate,OnUrgeToUrinate);
                break;
            case GuideModuleType.DoctorTired:
                GameEvent.RemoveEventListener<Actor>(HospitalEvent.OnStaffTired,OnStaffTired);
                break;
            case GuideModuleType.StaffDevelopment:
                GameEvent.RemoveEventListener<GameObject>(HospitalEvent.StaffDevelopment,OnStaffDevelopment);
                break;
            case GuideModuleType.CuredMissionGuide:
                GameEvent.RemoveEventListener<Patient>(PatientEvent.OnPatientCure,OnPatientCured);
                break;
        }
    }
}
