/*
 * Base class for the nodes that take a patient through one function of a zone. It holds the meta
 * data, the staff list, the active staff and patient, and the base duration that subclasses fill
 * in and use in Execute. Validation is cached in bValidate. It latches true once the zone offers
 * the function, the required staff are recruited and every listed facility is built, and then the
 * function is registered with the dispatch system. Availability checks, staff hand-off between
 * nodes, patient calling, and payment with reporting are shared here. Each subclass therefore only
 * positions actors, times its work and prices it.
 */
using System.Collections.Generic;
using ProtoHelper;
using UnityEngine;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using System.Threading;
using System;
using DG.Tweening;

/// <summary>
/// 对应不同ZoneFunctionType的执行节点基类
/// </summary>
public abstract class DTNode : ServiceNode
{
    /// <summary>
    /// 子类应指向ZoneMetaNode的成员
    /// </summary>
    public DTNodeMeta DTMetaNode;

    /// <summary>
    /// Base duration in milliseconds, set by each subclass constructor from config.
    /// </summary>
    protected float _dtInitTime;
    protected List<Staff> _staffList = new List<Staff>();
    /// <summary>
    /// The staff Execute works with; subclasses assign it in Organize, so the last listed staff
    /// wins.
    /// </summary>
    protected Staff _staff;
    /// <summary>
    /// Set at the start of Execute and cleared by PatientLeave.
    /// </summary>
    protected Patient _patient;

    protected abstract void ProcessPatientPayment();
    protected abstract void DTFinished();

    public List<Staff> StaffList => _staffList;

    protected virtual void DTStart()
    {
        Busy = true;
    }

    public bool OnFacilityBuilt(Facility facility)
    {
        // Returns true whenever the built facility is listed in this node's meta, even if the node
        // is still not valid.
        foreach (var metaNnode in DTMetaNode.Facilities)
        {
            if (metaNnode.FacilityInstanceID == facility.Id)
            {
                BindFacility(facility);
                Validate();
                // Sent on every matching build while the node is valid, including when it was
                // already valid before.
                if (bValidate)
                {
                    GameEvent.Send(ZoneEvent.OnDTValidate, Zone.Id, FunctionType);
                }
                return true;
            }
        }

        return false;
    }

    public bool OnStaffRecruited(Staff staff)
    {
        foreach (var node in DTMetaNode.Staffs)
        {
            // Only matched by index; _staffList is not changed, because Organize already holds the
            // staff object.
            if (node.Index == staff.Index)
            {
                Validate();
                if (bValidate)
                {
                    GameEvent.Send(ZoneEvent.OnDTValidate, Zone.Id, FunctionType);
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 只能分配给Idle的Staff
    /// </summary>
    /// <returns></returns>
    public override bool IsAvailable()
    {
        if (!bValidate)
            return false;

        // A busy node is never offered, whatever its staff are doing.
        if (_busy)
            return false;
        
        // Group node: available if any recruited staff is idle. Non-group node: every listed staff
        // must be idle, recruited or not; an empty list counts as available.
        if (DTMetaNode.Group)
        {
            foreach (var staff in _staffList)
            {
                if (!staff.IsRecruited)
                    continue;
                
                if (staff.AIType == ActorAIType.Idle)
                    return true;                
            }

            return false;            
        }
        else
        {
            foreach (var staff in _staffList)
            {
                if (staff.AIType != ActorAIType.Idle)
                    return false;
            }
        }

        return true;
    }

    public bool QueueingEnabled()
    {
        if (!bValidate)
            return false;

        foreach (var staff in _staffList)
        {
            // Patients may queue while any staff is idle or working; if no staff is in either
            // state, queueing is refused.
            if (staff.AIType == ActorAIType.Idle || staff.AIType == ActorAIType.Working)
                return true;
        }

        return false;
    }

    //需要展示给外部的检查数据发生变化
    public void OnZoneBuilt()
    {
        Validate();
    }

    public virtual void OnZoneUpgrade()
    {
        // Nodes that are already valid do nothing here.
        if (bValidate)
            return;

        Validate();
        OnNotifyNodeValidated();
    }

    protected virtual bool Validate()
    {
        // Once true, bValidate stays true; nothing in this class resets it.
        if (bValidate)
            return true;

        if (Zone.FunctionTypes == null || !Zone.FunctionTypes.Contains(FunctionType))
            return false;

        for (int i = 0; i < _staffList.Count; i++)
        {
            // In a group node, the first recruited staff found ends the staff check.
            if (DTMetaNode.Group && _staffList[i].IsRecruited)
            {
                break;
            }

            // Non-group nodes fail at the first unrecruited staff. For group [unrecruited,
            // recruited], index 0 is skipped because it is not last and index 1 breaks; for group
            // [unrecruited, unrecruited] the last index fails. An empty list passes.
            if (!_staffList[i].IsRecruited && (!DTMetaNode.Group || i == _staffList.Count - 1))
            {
                bValidate = false;
                return false;
            }
        }

        // Every listed facility must exist and be built; a missing one is also logged as an error.
        for (int i = 0; i < DTMetaNode.Facilities.Count; i++)
        {
            var facility = Zone.GetFacilityByID(DTMetaNode.Facilities[i].FacilityInstanceID);

            if (facility == null)
            {
                Log.Error($"{Zone.ZoneBaseInfo.TypeName}:{Zone.Id},DT流程中引用了不存在的设施");
                bValidate = false;
                return false;
            }

            if (!facility.HasBuilt())
            {
                bValidate = false;
                return false;
            }
        }

        bValidate = true;
        // OnNotifyNodeValidated calls Validate again, which now returns at its first check, and
        // then registers the function type.
        OnNotifyNodeValidated();
        return bValidate;
    }

    protected virtual void OnNotifyNodeValidated()
    {
        if (!Zone.FunctionTypes.Contains(FunctionType))
            return;

        // Harmless when already valid, because Validate returns straight away.
        Validate();

        if (bValidate)
        {
            GameSystemLocator.HospitalDispatchSystem.RegisterActiveZoneFunctionType(FunctionType);
        }
    }

    protected void ProduceResearchPoint(Staff fromStaff)
    {
    }

    public bool IsFacilityAllBuilt()
    {
        for (int i = 0; i < DTMetaNode.Facilities.Count; i++)
        {
            FacilityMetaNode node = DTMetaNode.Facilities[i];
            var facility = Zone.GetFacilityByID(node.FacilityInstanceID);
            // True only if every listed facility reports built; an empty list gives true.
            if (!facility.HasBuilt())
            {
                return false;
            }
        }

        return true;
    }

    public bool IsStaffAllRecruited()
    {
        for (int i = 0; i < DTMetaNode.Staffs.Count; i++)
        {
            StaffMetaNode node = DTMetaNode.Staffs[i];
            // Looks each staff up from the zone by index instead of using _staffList.
            var staff = Zone.GetStaffByIndex(node.Index);
            if (!staff.IsRecruited)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsInBusy()
    {
        for (int i = 0; i < _staffList.Count; i++)
        {
            // Any staff that is not idle makes the node count as busy, whether recruited or not.
            if (_staffList[i].AIType != ActorAIType.Idle)
                return true;
        }

        return false;
    }

    protected virtual void CallPatient()
    {
        if (Zone.PatientWaitingLine.Count == 0)
            return;

        // With several nodes in the zone, the zone picks the patient; with only this node, it runs
        // directly, but only when IsAvailable allows.
        if (Zone.DTNodes.Count > 1)
        {
            //检查同科室是否有第一位的病人，如果有，优先调取
            if (Zone.TryCallPatientForFirstPatient())
                return;
            
            //如果第一位病人的DT流程就是本流程，直接分配
            Zone.TryCallPatientForGroup();
        }
        else
        {
            if (!IsAvailable())
                return;

            Zone.TryExecuteDT(this);
        }
    }

    protected Staff GetIdleStaff()
    {
        foreach (Staff staff in _staffList)
        {
            // First recruited idle staff in list order, or null if none.
            if (staff.IsRecruited && staff.AIType == ActorAIType.Idle)
            {
                return staff;
            }
        }

        return null;
    }

    protected async UniTask StaffGotoCheckNextDT(Staff staff, CancellationToken clt)
    {
        await staff.MoveToDestination(staff.BornTransform.position, clt);
        staff.RootTransform.rotation = staff.BornTransform.rotation;
        await DTUitl.WaitForAnimationFinish(staff, AnimationHash.IdleToSitting, clt);

        // If other nodes are waiting for staff, this staff joins the zone queue without changing
        // its AI type; otherwise it goes idle and this node calls the next patient.
        if (Zone.WaitStaffNodes.Count > 0)
        {
            Zone.WaitStaffQueue.Enqueue(staff);
        }
        else
        {
            staff.AIType = ActorAIType.Idle;
            staff.PostProcessAfterDTFinished();
            CallPatient();
        }
    }

    protected async UniTask<Staff> GetAIdleStaff( CancellationToken clt)
    {
        foreach (Staff staff in _staffList)
        {
            if (staff.IsRecruited && staff.AIType == ActorAIType.Idle)
            {
                // Claims the staff by marking it Working before returning it, so another caller
                // won't pick it.
                staff.AIType = ActorAIType.Working;
                return staff;
            }
        }

        // With no idle staff, polls the zone's wait queue once per player-loop step until one
        // appears or clt is cancelled.
        while (!clt.IsCancellationRequested)
        {
            if (Zone.WaitStaffQueue.Count > 0)
            {
                return Zone.WaitStaffQueue.Dequeue();
            }

            await UniTask.Yield(clt);
        }

        return null;
    }

    protected void ReportCompletedEvent(int money)
    {
        var playerSystem = GameSystemLocator.PlayerSystem;
        // Reports this stage, zone, function type and the amount just paid.
        zone_function_complete evt = new()
        {
            stageID = playerSystem.CurMapID,
            neighborhood_level = playerSystem.NeighborhoodUnlockLevel,
            zone_base_id = Zone.BaseID,
            zone_instance_id = Zone.Id,

            zone_function_type = (int)DTMetaNode.FunctionType,
            currency = 1,
            number = money
        };
        BIReporter.OnEvent_zone_function_complete(ref evt);
    }

    protected void ProcessPatientPayment(Patient patient, int money)
    {
        // Gold is added first, then floating text is shown on the director's token rather than the
        // node's, then the report is sent.
        GameSystemLocator.PlayerSystem.AddCurrency(CurrencyType.Gold, money);
        patient.ShowFloatingText(FloatingTextType.Money, money,
            SimulateDirector.CancelToken).Forget();
        ReportCompletedEvent(money);
    }

    public override List<FacilityMetaNode> GetFacilityMetaNodes()
    {
        return DTMetaNode.Facilities;
    }

    protected virtual void PatientLeave()
    {
        // Without the compassion skill the mood bonus is skipped.
        var compassionSkill = _staff.GetSkillByAttributeType(AttributeType.CompassionateDoctor);
        // The skill's SubAttrValue is its chance in basis points, e.g. 2500 gives the mood bonus to
        // one patient in four.
        if (compassionSkill != null && AlkaidEngine.Utility.Random.GetRandom(0, 10000) < compassionSkill.Config.SubAttrValue)
        {
            // The popup is shown with the mood before the bonus is added to it.
            GameSystemLocator.StateBarSystem.PopupStateBar(_patient, StateBarUsage.Mood, _patient.Mood, compassionSkill.LevelConfig.SkillAttrValue, 100, 0);
            _patient.Mood += compassionSkill.LevelConfig.SkillAttrValue;
        }

        _patient.DTActionFinish(FunctionType);
        _patient.ExecuteNextProcedure();
        // Cleared after the patient moves on, so node code that runs later must not use _patient.
        _patient = null;
    }

    protected async UniTask StaffReturnToChair(CancellationToken clt)
    {
        await _staff.MoveToDestination(_staff.BornTransform.position, clt);
        _staff.RootTransform.rotation = _staff.BornTransform.rotation;
    }
}

public static class DTUitl
{
    public static async UniTask WaitForAnimationFinish(Actor actor, int animID, CancellationToken token = default)
    {
        actor.PlayAnimation(animID);
        // One frame lets the animator enter the new state before its length is read.
        await UniTask.NextFrame(token);
        var t = actor.Animator.GetCurrentAnimatorStateInfo(0).length;
        // Clip length is in seconds, so a 1.5 s clip gives a 1500 ms delay.
        await UniTask.Delay((int)(t * 1000), false, PlayerLoopTiming.Update, token);
    }
}
