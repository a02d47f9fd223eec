/*
 * Spreads staff toilet-need updates over time. AddStaff groups staff by an int key, and
 * StaffGoToiletOrder deals each group, sorted by UID, round-robin into four buckets. Once the
 * toilet feature unlocks, a loop visits the buckets in turn with a configured delay before each
 * one, and asks every staff in that bucket to update its toilet need. Changing map empties both
 * the groups and the buckets.
 */
using GameConfig;
using System;
using System.Collections.Generic;
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;

public class StaffToiletDispatchSystem : GameSystem
{

    Dictionary<int, List<Staff>> _classifyStaff = new Dictionary<int, List<Staff>>();

    private List<Staff>[] _staffOrderList=new List<Staff>[4];
   
    public override void OnStart()
    {
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap,OnWillChangeMap);
        
        GameEvent.AddEventListener(HospitalEvent.OnGameStart, OnGameStart);
        
        GameEvent.AddEventListener<GameplayUnlockConfig>(HospitalEvent.GameplayFeatureUnlock, OnToiletUnLock);
        
    }

    void OnGameStart()
    {
    }

    public void AddStaff(int id, Staff staff)
    {
        if (!_classifyStaff.TryGetValue(id, out var list))
        {
            list = new List<Staff>();
            _classifyStaff[id] = list;
        }

        list.Add(staff);
    }

    void StaffGoToiletOrder()
    {
        foreach (var pair in _classifyStaff)
        {
            pair.Value.Sort((a, b) => a.UID.CompareTo(b.UID));
            for (int i = 0; i < pair.Value.Count; i++)
            {
                // i % 4 deals staff round-robin. Example: with five staff sorted by UID, buckets 0
                // to 3 get one each and the fifth joins bucket 0.
                var num = i % 4;
                if(_staffOrderList[num]==null)
                {
                    _staffOrderList[num]=new List<Staff>();
                }
                _staffOrderList[num].Add(pair.Value[i]);
            }
        }
    }

    async UniTaskVoid StartStaffIntervalTime(CancellationToken clt)
    {
        while (!clt.IsCancellationRequested)
        {
            // Each bucket waits its own delay, so one pass over all four buckets takes four times
            // StaffGoToToiletCycleTime.
            for (int i = 0; i < _staffOrderList.Length; i++)
            {
                await UniTask.Delay(GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.StaffGoToToiletCycleTime,cancellationToken:clt);
                if (_staffOrderList[i] == null)
                {
                    continue;
                }
                foreach (var staff in _staffOrderList[i])
                {
                    staff.SetStaffToiletNeedValueAsyn().Forget();
                }
            }
        }
    }

    void OnToiletUnLock(GameplayUnlockConfig gameplayUnlockConfig)
    {
        if (gameplayUnlockConfig.Id == GameplayFeatureType.Toilet)
        {
                // The loop runs until SimulateDirector.CancelToken is cancelled.
                StartStaffIntervalTime(SimulateDirector.CancelToken).Forget();
        }
    }
    void OnWillChangeMap(int n)
    {
        foreach (var item in _staffOrderList)
        {
            if (item != null)
            {
                item.Clear();
            }
        }

        foreach (var pair in _classifyStaff)
        {
            pair.Value.Clear(); 
        }
    }
}
