/*
 * Runs timed skill training for staff, plus the exp-based train and promote actions. A training
 * request pays gold, writes a deadline record into the save data keyed by a task GUID, and adds an
 * in-memory task. OnUpdate counts every task down each frame. When a task finishes, its save
 * record is removed and the skill goes either to the live staff or, outside play, to the saved
 * staff data. On start, the in-memory list is rebuilt from the saved deadlines, and ad speed-ups
 * or diamond purchases shorten or end a task early.
 */
using System.Collections.Generic;
using AlkaidEngine;
using GameBase;
using GameConfig;

/// <summary>
/// A value type: callers copy it out of the list, change the copy and write it back by index, as
/// TickLearnTask and SpeedupTrainingTask do.
/// </summary>
public struct SkillLearningTask
{
    public int TaskGUID;
    public int SkillID;
    public float RemainTime;
    public bool IsFinish => RemainTime <= 0;
    public int ZoneID;
    public int StaffIndex;

    public SkillLearningTask(int skillID, int remainTime, int zoneID, int staffIndex)
    {
        SkillID = skillID;
        RemainTime = remainTime;
        ZoneID = zoneID;
        StaffIndex = staffIndex;
        // Same formula as MakeTaskGUID, so it matches the save-data key. Example: staff 2, skill
        // 35, zone 3 gives 2 + 350 + 300000 = 300352.
        TaskGUID = staffIndex + (skillID * 10) + (zoneID * 100000);
    }
}

[UpdateAttribute]
[SystemPriority(101)]
public class StaffTrainingSystem : GameSystem
{
    /// <summary>
    /// In-memory mirror of SkillTrainingTasks that holds the live remaining seconds; the save data
    /// holds only deadlines.
    /// </summary>
    List<SkillLearningTask> _allLearnTasks = new List<SkillLearningTask>();
    private PlayerSaveData _saveData => GameSystemLocator.SaveDataSystem.CurData;

    public override void Init()
    {
    }

    public override void OnStart()
    {
        InitLearnTasks();
    }


    /// <summary>
    /// 尝试学习技能
    /// </summary>
    /// <param name="staff"></param>
    /// <param name="skill"></param>
    /// <returns></returns>
    public bool TryToTrainingSkill(Staff staff, Skill skill)
    {
        if (LearnTaskIsFull())
        {
            // When the queue is full, the queue view is opened instead of starting training.
            ModuleLocator.UI.ShowUI<StaffTrainingQueueView>();
            return false;
        }
        
        if (!staff.CanLearnSkill(skill))
        {
            return false;
        }

        // The GUID combines the staff slot, zone and skill, so the same skill cannot be queued
        // twice for one staff.
        var guid = MakeTaskGUID(staff, skill);
        if (_saveData.SkillTrainingTasks.TryGetValue(guid, out var task))
        {
            //已经学习
            return false;
        }

        //检测钱，然后计算
        var cost = (int)(skill.Config.TrainingCost * GameSystemUtils.CurrencyMultiplier);
        // Cost is the configured gold times the currency multiplier, truncated to int. If gold is
        // short, the not-enough handler runs and nothing is recorded.
        if (!HasEnoughItem((int)ItemID.Gold, cost))
        {
            GameSystemUtils.OnNotEnoughItem((int)ItemID.Gold, cost);
            return false;
        }
        //花钱
        RemoveItem((int)ItemID.Gold, cost);

        //增加技能学习记录
        _saveData.SkillTrainingTasks.Add(guid, new SkillTrainingData()
        {
            ZoneID = staff.Owner.Id, StaffIndex = staff.Index, SkillID = skill.ID,
            Deadline = TimeUtil.GetCurrentTimestampInSeconds() + skill.Config.TrainingTimeCost
        });

        //增加技能学习任务
        _allLearnTasks.Add(new SkillLearningTask(skill.ID, skill.Config.TrainingTimeCost, staff.Owner.Id, staff.Index));

        //保存
        GameSystemLocator.SaveDataSystem.SetEventMask(EventMask.StaffSkillLearn);

        //事件
        GameEvent.Send(StaffEvent.OnStaffStartTraining, staff, skill);
        
        BIReporter.OnEvent_train_skill(skill.ID, staff.StaffType);

        return true;
    }

    public int GetTrainingTaskCount()
    {
        return _allLearnTasks.Count;
    }

    public SkillLearningTask? GetTrainingTaskByIndex(int index)
    {
        if (index < _allLearnTasks.Count)
        {
            return _allLearnTasks[index];
        }

        return null;
    }

    public bool TryToFinishTrainingTaskImmediately(int guid, int diamondCost)
    {
        // An unknown GUID returns before any diamonds are checked or spent.
        var (listIndex, task) = GetLearningTaskByGUID(guid);
        if (listIndex == -1)
        {
            return false;
        }

        if (!HasEnoughItem((int)ItemID.Diamond, diamondCost))
        {
            return false;
        }

        RemoveItem((int)ItemID.Diamond, diamondCost);

        // Removed from the list before completion so the next tick cannot complete it a second
        // time.
        _allLearnTasks.RemoveAt(listIndex);
        OnLearnSkillCompleted(ref task);

        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(task.ZoneID);
        if (zone != null)
        {
            var staff = zone.GetStaffByIndex(task.StaffIndex);
            if (staff != null)
            {
                BIReporter.OnEvent_train_skill_speed_up(task.SkillID, staff.StaffType, false);
            }
        }
        
        return true;
    }
    
    public (bool success, float remainTime) SpeedupTrainingTask(int taskGUID)
    {
        var (listIndex, task) = GetLearningTaskByGUID(taskGUID);
        if (listIndex == -1)
        {
            return (false, float.MaxValue);
        }

        var remainTime = int.MaxValue;
        // Each ad speed-up subtracts AdReduceTime seconds. Example: 300 left with AdReduceTime 120
        // leaves 180, which is returned and saved as a deadline of now plus 180.
        task.RemainTime -= GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.AdReduceTime;
        // Reaching zero finishes the task at once and reports -1 as the remaining time.
        if (task.RemainTime <= 0)
        {
            _allLearnTasks.RemoveAt(listIndex);
            OnLearnSkillCompleted(ref task);

            return (true, -1);
        }

        // Writes the changed copy back into the list.
        _allLearnTasks[listIndex] = task;

        remainTime = (int)task.RemainTime;

        _saveData.SkillTrainingTasks.TryGetValue(task.TaskGUID, out var taskData);
        // The deadline is rebuilt from the truncated remaining seconds, so the fraction of a
        // second is dropped from the saved value.
        taskData.Deadline = TimeUtil.GetCurrentTimestampInSeconds() + remainTime;
        
        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(task.ZoneID);
        if (zone != null)
        {
            var staff = zone.GetStaffByIndex(task.StaffIndex);
            if (staff != null)
            {
                BIReporter.OnEvent_train_skill_speed_up(task.SkillID, staff.StaffType,true);
            }
        }
        
        return (true, remainTime);
    }

    public (bool isLearning, int skillID, float remainTime) GetLearningTaskState(Staff staff, int taskIndex)
    {
        // taskIndex counts only this staff's tasks in list order. Index 1 is the staff's second
        // task even when other staff's tasks sit between them.
        var validTaskIndex = 0;

        for (var i = 0; i < _allLearnTasks.Count; i++)
        {
            var task = _allLearnTasks[i];
            if (task.ZoneID != staff.Owner.Id)
            {
                continue;
            }

            if (task.StaffIndex != staff.Index)
            {
                continue;
            }

            if (validTaskIndex == taskIndex)
            {
                return (true, task.SkillID, task.RemainTime);
            }

            validTaskIndex++;
        }

        return (false, 0, 0);
    }
    
    public (bool isLearning, int skillID, float remainTime)  GetLearningTaskState(Staff staff,Skill skill)
    {
        for (var i = 0; i < _allLearnTasks.Count; i++)
        {
            var task = _allLearnTasks[i];
            if (task.ZoneID != staff.Owner.Id)
            {
                continue;
            }

            if (task.StaffIndex != staff.Index)
            {
                continue;
            }

            if (task.SkillID != skill.ID)
            {
                continue;
            }

            return (true, task.SkillID, task.RemainTime);
        }

        return (false, 0, 0);
    }

    public bool IsSkillInLearning(Staff staff, Skill skill)
    {
        var guid = MakeTaskGUID(staff, skill);
        // Checks the save data rather than the list; the two are added to and cleared together.
        return _saveData.SkillTrainingTasks.TryGetValue(guid, out _);
    }

    public bool TrainStaff(Staff staff)
    {
        if (staff.TrainingConfig == null)
        {
            return false;
        }
        // Training and promotion exclude each other: training is refused once Exp reaches
        // PromoteExp, and Promote requires it.
        if (staff.Exp >= staff.TrainingConfig.PromoteExp)
        {
            //训练结束，去晋升
            return false;
        }

        var cost = staff.GetTrainingCost();
        if (!TryConsumeItem(staff.TrainingConfig.TrainingCostItem, cost))
        {
            //金币不足
            GameSystemUtils.OnNotEnoughItem(staff.TrainingConfig.TrainingCostItem, cost);
            return false;
        }

        staff.ExecuteTraining();

        GameSystemLocator.SaveDataSystem.SetEventMask(EventMask.StaffTrained);
        GameSystemLocator.SaveDataSystem.SetDataDirty();
        
        BIReporter.OnEvent_empolyee_train(staff,cost);

        return true;
    }

    public bool Promote(Staff staff)
    {
        if (staff.TrainingConfig == null)
        {
            //该员工无训练数据
            return false;
        }

        if (staff.Exp < staff.TrainingConfig.PromoteExp)
        {
            //未到晋升时间
            return false;
        }

        var cost = staff.GetPromoteCost();
        var map = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        // Promotion is paid with the map's PromoteCostItem, not the staff's training cost item.
        if (!TryConsumeItem(map.PromoteCostItem, cost))
        {
            //金币不足
            GameSystemUtils.OnNotEnoughItem(map.PromoteCostItem, cost);
            return false;
        }
        staff.ExecutePromote();

        // Every successful promotion also gives the player 1 exp.
        GameSystemLocator.PlayerSystem.AddExpAndTryLevelUp(1);
        GameSystemLocator.SaveDataSystem.SetDataDirty();
        
        
        BIReporter.OnEvent_employee_upgrade(staff,cost);

        GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.SkillTraining);
        return true;
    }

    bool TryConsumeItem(int itemID, int cost)
    {
        if (!HasEnoughItem(itemID, cost))
        {
            return false;
        }

        RemoveItem(itemID, cost);

        return true;
    }

    public override void OnUpdate()
    {
        TickLearnTask();
    }

    void InitLearnTasks()
    {
        foreach (var pair in _saveData.SkillTrainingTasks)
        {
            // Remaining time is the deadline minus now. A deadline that passed while the game was
            // closed gives zero or less, so the first tick completes that task.
            var remainTIme = (int)(pair.Value.Deadline - TimeUtil.GetCurrentTimestampInSeconds());
            _allLearnTasks.Add(new SkillLearningTask(pair.Value.SkillID, remainTIme, pair.Value.ZoneID,
                pair.Value.StaffIndex));
        }
    }

    bool LearnTaskIsFull()
    {
        // The cap of two counts tasks across all staff and zones.
        return _allLearnTasks.Count >= 2;
    }

    long MakeTaskGUID(Staff staff, Skill skill)
    {
        //id  staff 0~4  skill*10   zone*100000
        return staff.Index + (skill.ID * 10) + (staff.Owner.Id * 100000);
    }

    long MakeTaskGUID(int zoneID, int staffIndex, int skillID)
    {
        return staffIndex + (skillID * 10) + (zoneID * 100000);
    }

    void TickLearnTask()
    {
        // The first pass counts each task down, completes it when due and writes the copy back.
        // Removal happens in a second, backward pass, so the indices stay valid while items are
        // removed.
        for (var i = 0; i < _allLearnTasks.Count; i++)
        {
            var task = _allLearnTasks[i];
            task.RemainTime -= GameTime.UnscaledDeltaTime;
            if (task.IsFinish)
            {
                //学习完毕
                OnLearnSkillCompleted(ref task);
            }

            _allLearnTasks[i] = task;
        }

        //移除完毕的任务
        for (var i = _allLearnTasks.Count - 1; i >= 0; i--)
        {
            if (_allLearnTasks[i].IsFinish)
            {
                _allLearnTasks.RemoveAt(i);
            }
        }
    }

    void OnLearnSkillCompleted(ref SkillLearningTask task)
    {
        //清除存储的学习任务
        var guid = MakeTaskGUID(task.ZoneID, task.StaffIndex, task.SkillID);
        _saveData.SkillTrainingTasks.Remove(guid);

        //将技能存储到对应员工数据
        if (GameBase.Singleton<SimulateDirector>.Instance.WorldState != SimulateWorldState.InGame)
        {
            if (!_saveData.LevelDatas.TryGetValue(_saveData.MapID, out var levelData))
            {
                return;
            }

            if (!levelData.Zones.TryGetValue(task.ZoneID, out var zoneData))
            {
                return;
            }

            if (!zoneData.StaffDatas.TryGetValue(task.StaffIndex, out var staffData))
            {
                return;
            }

            staffData.SkillIDLists.Add(task.SkillID);
            GameSystemLocator.SaveDataSystem.SetDataDirty();
        }
        else
        {
            var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(task.ZoneID);
            if (zone == null)
            {
                return;
            }

            var staff = zone.GetStaffByIndex(task.StaffIndex);
            if (staff == null)
            {
                return;
            }

            // In game, the skill goes to the live staff found by zone ID and slot index.
            staff.LearnSkill(task.SkillID);
        }
    }

    (int listIndex, SkillLearningTask task) GetLearningTaskByGUID(long guid)
    {
        for (var i = 0; i < _allLearnTasks.Count; i++)
        {
            if (_allLearnTasks[i].TaskGUID == guid)
            {
                return (i, _allLearnTasks[i]);
            }
        }
        // Index -1 with a default task tells both callers that no task has that GUID.
        return (-1, default(SkillLearningTask));
    }
}
