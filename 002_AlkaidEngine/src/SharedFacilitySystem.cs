/*
 * Lets staff on one map take turns at facilities of one type that several of them share.
 * SharedFacilitySystem keeps one SharedFacilityQueue per map ID and facility type, creates it on
 * registration or first lookup, and drops all of them when the map is about to change. A staff
 * member asks GetFacilityForStaff for a facility and gets an idle one at once if nobody is
 * waiting. Otherwise they join a first-come queue and are checked again each frame until they are
 * at the head and a facility is idle. ReleaseFacility returns a facility to the idle list.
 */
using System.Collections.Generic;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;

public class SharedFacilityQueue
{
    public FacilityType FacilityType { get; set; }
    
    /// <summary>
    /// Facilities move from here to BusyFacilities when handed out, and back when released.
    /// </summary>
    private List<Facility> IdleFacilities = new List<Facility>(4);
    
    private List<Facility> BusyFacilities = new List<Facility>(4);
    
    /// <summary>
    /// Waiting staff in order of arrival; only the head may take a facility.
    /// </summary>
    private Queue<Staff> StaffQueue = new Queue<Staff>();

    public void AddIdleFacility(Facility facility)
    {
        IdleFacilities.Add(facility);
    }

    /// <summary>
    /// No idle facility gives failure. If nobody waits, anyone gets the first idle facility.
    /// Otherwise only the queue head, matched by UID, gets it and is dequeued, so a newcomer cannot
    /// skip staff already waiting.
    /// </summary>
    private (bool success, Facility facility) GetIdleFacilityForStaff(Staff staff)
    {
        if(IdleFacilities.Count == 0)
        {
            return (false, null);
        }

        if (StaffQueue.Count == 0)
        {  
            Facility facility = IdleFacilities[0];
            IdleFacilities.RemoveAt(0);
            BusyFacilities.Add(facility);
            return (true, facility);
        }

        if (StaffQueue.Peek().UID == staff.UID)
        {
            Facility facility = IdleFacilities[0];
            IdleFacilities.RemoveAt(0);
            BusyFacilities.Add(facility);
            StaffQueue.Dequeue();
            return (true, facility);
        }
        return (false, null);
    }

    /// <summary>
    /// 归还设施的使用权限
    /// </summary>
    public void ReleaseFacility(Facility facility)
    {
        // A facility that is not in the busy list is ignored, so releasing it twice does not add
        // it to the idle list twice.
        if (BusyFacilities.Contains(facility))
        {
            BusyFacilities.Remove(facility);
            IdleFacilities.Add(facility);
        }
    }

    /// <summary>
    /// 获取设施的使用权限
    /// </summary>
    public async UniTask<Facility> GetFacilityForStaff(Staff staff, System.Threading.CancellationToken clt)
    {
        //获得有空闲设备，人不排队，返回
        var (success, facility) = GetIdleFacilityForStaff(staff);
        if (success) return facility;
        
        //将人加入排队队列
        StaffQueue.Enqueue(staff);
        SpawnHandle dialogHandle = null;
        while (true)
        {
            // Waits one frame per try; cancelling clt ends the wait by throwing here.
            await UniTask.Yield(clt);
            //每帧再来判断
            (success, facility) = GetIdleFacilityForStaff(staff);
            //获得有空闲设备，队头出队，返回
            if (success)
            {
                dialogHandle?.Restore();
                return facility;
            }

            //循环中出现，说明当前一定有别的人在占用
            if (dialogHandle == null)
            {
                // The waiting animation and the hover bubble start only on the first failed frame;
                // the bubble is restored once a facility is obtained.
                staff.PlayAnimation(AnimationHash.AS_NurseWaiting);
            }
            dialogHandle ??=
                GameSystemLocator.DialogBubbleSystem.ShowHoverBubble(DialogBubbleTriggerType.WaitingFacility, staff,
                    GetFacilityIcon());
        }
    }

    /// <summary>
    /// Unlisted facility types fall back to the same icon as Cabinet.
    /// </summary>
    public string GetFacilityIcon()
    {
        switch (FacilityType)
        {
            case FacilityType.Cabinet:
                return "T_Icon_PHA_Facility_Cabinet_Lv1";
            case FacilityType.BloodAnalysis:
                return "T_Icon_CL_Facility_Bloodanalyzer_Lv1";
            case FacilityType.BloodChemistry:
                return "T_Icon_CL_Facility_Baa_Lv1";
            case FacilityType.DNAAnalysis:
                return "T_Icon_CL_Facility_Computertable_Lv1";
        }
        return "T_Icon_PHA_Facility_Cabinet_Lv1";
    }
}

public class SharedFacilitySystem : GameSystem
{
    private Dictionary<(int mapId, FacilityType facilityType), SharedFacilityQueue> _sharedFacilityDict = new(16);
    public override void Init()
    {
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
    }

    /// <summary>
    ///  注册共享设施
    /// </summary>
    public void RegisterSharedFacility((int mapId,FacilityType facilityType) sharedKey, Facility facility)
    {
        if (_sharedFacilityDict.TryGetValue(sharedKey, out var queue))
        {
            queue.AddIdleFacility(facility);
        }
        else
        {
            queue = new SharedFacilityQueue();
            queue.FacilityType = sharedKey.facilityType;
            queue.AddIdleFacility(facility);
            _sharedFacilityDict.Add(sharedKey,queue);
        }
    }

    /// <summary>
    /// Never returns null: an unknown key gets an empty queue stored under it, and facilities
    /// registered later under that key join the same queue.
    /// </summary>
    public SharedFacilityQueue GetSharedFacilityQueue((int mapId, FacilityType facilityType) sharedKey)
    {
        if (_sharedFacilityDict.TryGetValue(sharedKey, out var queue))
        {
            return queue;
        }
        queue = new SharedFacilityQueue();
        queue.FacilityType = sharedKey.facilityType;
        _sharedFacilityDict.Add(sharedKey,queue);
        return queue;
    }

    /// <summary>
    /// Every queue is discarded, so facilities and waiting staff from the old map are forgotten.
    /// </summary>
    void OnWillChangeMap(int mapId)
    {
        _sharedFacilityDict.Clear();
    }
}
