/*
 * Tracks how skills are unlocked and upgraded through timed research. A Skill pairs a config row
 * with its saved level and derives a display state. SkillResearchSystem builds every Skill and
 * keeps each running task twice: as an absolute end timestamp in SkillResearchTasks and as a
 * countdown in _allResearchTasks, which OnUpdate ticks every frame. A task can finish by timer, by
 * paying diamonds or by an ad speed-up. Finishing removes it from both stores, raises the saved
 * level in SkillDatas, and then calls Skill.OnResearchComplete before refreshing locked skills
 * that depend on it. A save-data reload rebuilds all of this through OnStart.
 */
using System.Collections.Generic;
using AlkaidEngine;
using GameConfig;

/// <summary>
/// Runtime view of one skill. Its level and unlock flag start from save data and then change only
/// through OnResearchComplete.
/// </summary>
public class Skill
{
    private int _level;

    private bool _isUnlock;

    private GameConfig.SkillConfig _config;
    private SkillLevelConfig _levelConfig;
    private SkillState _state;

    public int ID => _config.Id;
    public GameConfig.SkillConfig Config => _config;
    public SkillLevelConfig LevelConfig => _levelConfig;
    public SkillState State => _state;
    public int Level => _level;

    /// <summary>
    /// A skill found in SkillDatas starts unlocked at its saved level. Any other skill starts
    /// locked at level 1, so a locked skill still shows its level-1 config row.
    /// </summary>
    public Skill(GameConfig.SkillConfig config)
    {
        _config = config;
        if (GameSystemLocator.SaveDataSystem.CurData.SkillDatas.TryGetValue(_config.Id, out _level))
        {
            _isUnlock = true;
        }
        else
        {
            _isUnlock = false;
            _level = 1;
        }
        _levelConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.SkillLevelTable.Get(_config.Id, _level);
        RefreshState();
    }

    /// <summary>
    /// PreSkill is passed to GetOrDefault, which returns a default value when the table has no
    /// matching row.
    /// </summary>
    public SkillConfig GetPreSkillConfig()
    {
        return GameBase.Singleton<ConfigProvider>.Instance.Tables.SkillTable.GetOrDefault(_config.PreSkill);
    }

    /// <summary>
    /// The first completion only unlocks the skill and keeps it at level 1; later completions add
    /// one level. This matches the system's saved value, which goes from missing (read as 0) to 1
    /// and then keeps rising.
    /// </summary>
    public void OnResearchComplete()
    {
        if (!_isUnlock)
        {
            _isUnlock = true;
        }
        else
        {
            _level++;
        }

        _levelConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.SkillLevelTable.Get(_config.Id, _level);
        RefreshState();
        GameEvent.Send(SkillEvent.OnSkillResearchComplete, this);
    }

    /// <summary>
    /// A PreSkill of 0 needs nothing. Otherwise the prerequisite only has to appear in SkillDatas,
    /// at any level.
    /// </summary>
    private bool CanUnlock()
    {
        if (_config.PreSkill == 0)
        {
            return true;
        }

        if (GameSystemLocator.SaveDataSystem.CurData.SkillDatas.TryGetValue(_config.PreSkill, out int level))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A locked skill shows CanUnlock or Locked. An unlocked skill shows CanUpgrade while its
    /// current level row has a positive UpgradeItemCost, and MaxLevel otherwise.
    /// </summary>
    public void RefreshState()
    {
        if (!_isUnlock)
        {
            if (CanUnlock())
            {
                _state = SkillState.CanUnlock;
            }
            else
            {
                _state = SkillState.Locked;
            }
            return;
        }

        if (_levelConfig.UpgradeItemCost > 0)
        {
            _state = SkillState.CanUpgrade;
        }
        else
        {
            _state = SkillState.MaxLevel;
        }
    }

    public string GetAttrValueString()
    {
        return Config.Name.Localize();
    }
}

/// <summary>
/// 研究中的技能
/// </summary>
internal struct SkillTasks
{
    /// <summary>
    /// Because this is a struct, callers must write a changed copy back into the list for the
    /// change to stick.
    /// </summary>
    public int SkillID;
    /// <summary> 剩余研究秒 </summary>
    public float RemainTime;
    /// <summary>
    /// A task counts as finished at or below zero, so a negative start value is finished on the
    /// next tick.
    /// </summary>
    public bool IsFinish => RemainTime <= 0;

    /// <summary>
    /// Whole seconds are stored as a float so that fractional frame deltas can be subtracted.
    /// </summary>
    public SkillTasks(int skillID, int remainTime)
    {
        SkillID = skillID;
        RemainTime = remainTime;
    }
}

/// <summary>
/// 技能系统
/// </summary>
[Update]
[SystemPriority(101)]
public class SkillResearchSystem : GameSystem
{
    /// <summary>
    /// Cached in OnStart; it is the same object whose dictionaries every method reads and writes.
    /// </summary>
    private PlayerSaveData _saveData;

    private Dictionary<SkillType, List<Skill>> _skillDictionary = new();

    private Dictionary<int, Skill> _allSkills = new();

    /// <summary>
    /// In-memory countdowns, one for each entry in _saveData.SkillResearchTasks, which instead
    /// holds absolute end timestamps keyed by skill ID.
    /// </summary>
    private List<SkillTasks> _allResearchTasks = new();

    public override void Init()
    {
        // OnStart also runs again whenever save data is reloaded.
        GameEvent.AddEventListener(AppEvent.OnSaveDataReload, OnStart);
    }

    public override void OnStart()
    {
        _saveData = GameSystemLocator.SaveDataSystem.CurData;
        // The caches are cleared first so a reload does not add the same skill IDs twice.
        // BuildSkill must run before InitResearchTask because completion looks skills up in
        // _allSkills.
        _skillDictionary.Clear();
        _allSkills.Clear();
        _allResearchTasks.Clear();
        BuildSkill();
        InitResearchTask();
    }

    /// <summary> 获取一个技能 </summary>
    public Skill GetSkill(int id)
    {
        // Returns null for an unknown ID.
        _allSkills.TryGetValue(id, out Skill skill);
        return skill;
    }

    /// <summary> 获取某个类型的所有技能 </summary>
    public List<Skill> GetSkillListByType(SkillType skillType)
    {
        if (_skillDictionary.TryGetValue(skillType, out List<Skill> list))
        {
            return list;
        }
        return null;
    }

    /// <summary> 技能是否正在研究中 </summary>
    public (bool isResearching, float remainTime) GetResearchTaskState(int skillID)
    {
        // A skill counts as researching only when it appears both in the save data and in the
        // countdown list.
        if (!_saveData.SkillResearchTasks.TryGetValue(skillID, out _))
        {
            return (false, 0);
        }

        foreach (var task in _allResearchTasks)
        {
            if (task.SkillID == skillID)
            {
                return (true, task.RemainTime);
            }
        }

        return (false, 0);
    }

    public Skill GetResearchSkillByIndex(int index)
    {
        if (_allResearchTasks.Count == 0)
        {
            return null;
        }
        // index must be within the task list; only an empty list is turned into null.
        return _allSkills[_allResearchTasks[index].SkillID];
    }

    public override void OnUpdate()
    {
        TickResearchTask();
    }

    /// <summary> 研究指定id的技能 </summary>
    /// <returns>false表示科技任务队列已满</returns>
    public bool ResearchSkill(Skill skill)
    {
        // Checks run in order: full queue (shows the queue view), already researching, then enough
        // keys. The keys are removed only once all three checks pass.
        if (GameSystemLocator.SkillResearchSystem.TaskQueueFull())
        {
            ModuleLocator.UI.ShowUI<SkillResearchQueueView>();
            return false;
        }

        if (_saveData.SkillResearchTasks.TryGetValue(skill.ID, out _))
        {
            return false;
        }

        if (!HasEnoughItem((int)GameConfig.ItemType.Key, skill.Config.UnlockCost))
        {
            GameSystemUtils.OnNotEnoughItem((int)GameConfig.ItemType.Key, skill.Config.UnlockCost);
            return false;
        }
        RemoveItem((int)GameConfig.ItemType.Key, skill.Config.UnlockCost);

        // The end time is now plus UnlockTime, so starting at 1000 with 300 seconds stores 1300,
        // while the countdown starts at 300.
        _saveData.SkillResearchTasks.Add(skill.ID, skill.Config.UnlockTime + TimeUtil.GetCurrentTimestampInSeconds());

        _allResearchTasks.Add(new SkillTasks(skill.ID, skill.Config.UnlockTime));

        GameEvent.Send(SkillEvent.OnSkillResearchStart, skill);

        BIReporter.OnEvent_research_skill(skill.ID);

        return true;
    }

    /// <summary> 升级指定技能，不存在则视为研究 </summary>
    /// <returns>false表示科技任务队列已满</returns>
    public bool UpgradeSkill(Skill skill)
    {
        // Same flow as ResearchSkill, but a skill at MaxLevel is refused and the cost and time
        // come from the current level row.
        if (GameSystemLocator.SkillResearchSystem.TaskQueueFull())
        {
            ModuleLocator.UI.ShowUI<SkillResearchQueueView>();
            return false;
        }

        if (skill.State == SkillState.MaxLevel)
        {
            return false;
        }

        if (_saveData.SkillResearchTasks.TryGetValue(skill.ID, out _))
        {
            return false;
        }

        if (!HasEnoughItem((int)GameConfig.ItemType.Key, skill.LevelConfig.UpgradeItemCost))
        {
            GameSystemUtils.OnNotEnoughItem((int)GameConfig.ItemType.Key, skill.LevelConfig.UpgradeItemCost);
            return false;
        }
        RemoveItem((int)GameConfig.ItemType.Key, skill.LevelConfig.UpgradeItemCost);

        _saveData.SkillResearchTasks.Add(skill.ID, skill.LevelConfig.UpgradeTimeCost + TimeUtil.GetCurrentTimestampInSeconds());

        _allResearchTasks.Add(new SkillTasks(skill.ID, skill.LevelConfig.UpgradeTimeCost));

        GameEvent.Send(SkillEvent.OnSkillResearchStart, skill);

        return true;
    }

    public int GetResearchTaskCount()
    {
        // Counts the tasks stored in save data, not the in-memory list.
        return _saveData.SkillResearchTasks.Count;
    }

    public bool TaskQueueFull()
    {
        // Two slots, and one more for each study-queue pack owned (ShopTable StudyQueueShelf rows).
        int queueSize = 2;
        foreach (var shopConfig in GameBase.Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList)
        {
            if (shopConfig.ShelfType == GameConfig.ShelfType.StudyQueueShelf)
                queueSize += (int)GameSystemLocator.PlayerSystem.GetItemCount(shopConfig.GoodsId) * shopConfig.GoodsQuantity;
        }
        // For example, owning two packs with GoodsQuantity 1 gives 4 slots, and the queue is full
        // once 4 tasks are running.
        return _allResearchTasks.Count >= queueSize;
    }
    /// 尝试直接完成任务
    public bool TryToFinishTaskImmediately(int skillID, int diamondCost)
    {
        // The diamond price comes from the caller. Once paid, the task is removed from both stores
        // and the saved level is raised before OnResearchComplete, so the save data and the Skill
        // agree.
        if (!_saveData.SkillResearchTasks.TryGetValue(skillID, out _))
        {
            return false;
        }

        if (!HasEnoughItem((int)GameConfig.ItemType.Diamond, diamondCost))
        {
            return false;
        }
        RemoveItem((int)GameConfig.ItemType.Diamond, diamondCost);

        for (int i = 0; i < _allResearchTasks.Count; i++)
        {
            if (_allResearchTasks[i].SkillID == skillID)
            {
                _allResearchTasks.RemoveAt(i);
                break;
            }
        }
        _saveData.SkillResearchTasks.Remove(skillID);

        _saveData.SkillDatas.TryGetValue(skillID, out int curLevel);
        curLevel++;
        _saveData.SkillDatas[skillID] = curLevel;
        OnResearchComplete(skillID);

        BIReporter.OnEvent_research_skill_speed_up(skillID, false);

        return true;
    }
    /// 使用广告加速科技任务
    /// remaintime为-1表示科技完成
    public (bool result, float remaintime) SpeedUpResearchTask(int skillID)
    {
        // Subtracts AdReduceTime from the countdown. If the countdown reaches zero or below, the
        // task finishes through the same completion steps and the method returns (true, -1).
        if (!_saveData.SkillResearchTasks.TryGetValue(skillID, out _))
        {
            return (false,0);
        }

        // Stays int.MaxValue if the task is in save data but has no countdown in the list.
        int remainTime = int.MaxValue;
        for (int i = 0; i < _allResearchTasks.Count; i++)
        {
            if (_allResearchTasks[i].SkillID == skillID)
            {
                SkillTasks task = _allResearchTasks[i];
                task.RemainTime -= GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.AdReduceTime;
                if (task.RemainTime <= 0)
                {
                    _allResearchTasks.RemoveAt(i);
                    _saveData.SkillResearchTasks.Remove(skillID);
                    _saveData.SkillDatas.TryGetValue(skillID, out int curLevel);
                    curLevel++;
                    _saveData.SkillDatas[skillID] = curLevel;
                    OnResearchComplete(task.SkillID);
                    return (true, -1);
                }
                // The changed struct copy must be stored back, and the saved end time becomes now
                // plus the truncated remainder, so a reload resumes from the shortened time.
                _allResearchTasks[i] = task;
                remainTime = (int)task.RemainTime;
                _saveData.SkillResearchTasks[skillID] = TimeUtil.GetCurrentTimestampInSeconds() + remainTime;
                break;
            }
        }
        BIReporter.OnEvent_research_skill_speed_up(skillID, true);
        return (true, remainTime);
    }

    /// <summary>
    /// Groups skills by type and indexes them by ID; a duplicate ID makes Add throw. AutoUnlock
    /// skills get saved level 1 before their Skill is built, so they start unlocked.
    /// </summary>
    private void BuildSkill()
    {
        foreach (var config in GameBase.Singleton<ConfigProvider>.Instance.Tables.SkillTable.DataList)
        {
            if (!_skillDictionary.TryGetValue(config.SkillType, out var list))
            {
                list = new List<Skill>();
                _skillDictionary.Add(config.SkillType, list);
            }

            if (config.AutoUnlock && !_saveData.SkillDatas.TryGetValue(config.Id, out _))
            {
                _saveData.SkillDatas.Add(config.Id, 1);
            }

            var skill = new Skill(config);
            list.Add(skill);
            _allSkills.Add(config.Id, skill);
        }
    }

    private void InitResearchTask()
    {
        foreach (var kvp in _saveData.SkillResearchTasks)
        {
            // Remaining time is end minus now, so an end of 1300 read at 1250 gives 50. A task
            // whose end passed while the game was closed goes negative and finishes on the first
            // tick.
            int remainTime = (int)(kvp.Value - TimeUtil.GetCurrentTimestampInSeconds());
            _allResearchTasks.Add(new SkillTasks(kvp.Key, remainTime));
        }
    }

    private void TickResearchTask()
    {
        // The first pass counts down and completes tasks without removing them, so indices stay
        // stable while completion runs.
        for (int i = 0; i < _allResearchTasks.Count; i++)
        {
            var task = _allResearchTasks[i];
            task.RemainTime -= GameTime.UnscaledDeltaTime;
            if (task.IsFinish)
            {
                _saveData.SkillResearchTasks.Remove(task.SkillID);
                _saveData.SkillDatas.TryGetValue(task.SkillID, out int curLevel);
                curLevel++;
                _saveData.SkillDatas[task.SkillID] = curLevel;
                OnResearchComplete(task.SkillID);
            }
            _allResearchTasks[i] = task;
        }

        // Finished tasks are removed in a second pass that walks backwards, so each RemoveAt
        // leaves the indices still to visit unchanged.
        for (int i = _allResearchTasks.Count - 1; i >= 0; i--)
        {
            if (_allResearchTasks[i].IsFinish)
            {
                _allResearchTasks.RemoveAt(i);
            }
        }
    }

    private void OnResearchComplete(int skillID)
    {
        var skill = _allSkills[skillID];
        skill.OnResearchComplete();
        // Only a first unlock, which leaves the skill at level 1, can satisfy another skill's
        // PreSkill, so only then are locked dependents refreshed.
        if (skill.Level != 1)
        {
            return;
        }

        foreach (var kvp in _allSkills)
        {
            var kvpSkill = kvp.Value;
            if (kvpSkill.State != SkillState.Locked)
            {
                continue;
            }

            if (kvpSkill.Config.PreSkill == skillID)
            {
                kvpSkill.RefreshState();
            }
        }
    }
}
