/*
 * Keeps a FIFO queue of pending zones per zone type, where only the head is in the buildable
 * state. Adding to an empty queue opens the new zone, removal dequeues the head and opens the
 * next, and sorting reorders by id and reopens the new head. A map change drops all queues.
 */
using System.Collections.Generic;
using System.Linq;
using AlkaidEngine;
using GameConfig;

public class ZonePendingBuildSystem: GameSystem
{
    // 待建造的区域队列
    private Dictionary<ZoneType, Queue<Zone>> _pendingBuilds = new();

    public override void Init()
    {
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
    }
    
    private void OnWillChangeMap(int idMap)
    {
        _pendingBuilds.Clear();
    }

    public void AddPendingBuildZone(Zone zone)
    {
        var zoneType = zone.ZoneBaseInfo.ZoneType;
        if (!_pendingBuilds.TryGetValue(zoneType, out var queue))
        {
            queue = new Queue<Zone>();
            _pendingBuilds.Add(zoneType, queue);
        }
        queue.Enqueue(zone);

        // Later zones wait closed until they reach the head.
        if (queue.Count == 1)
        {
            zone.OpenBuildableState();
        }
    }

    public void SortPendingQueue(ZoneType zoneType)
    {
        if (!_pendingBuilds.TryGetValue(zoneType, out var queue))
        {
            return;
        }
        foreach (var zone in queue)
        {
            zone.CloseBuildableState();
        }
        // Every zone was closed above, so after ordering by ascending id only the new head is
        // opened: ids 305, 302 become 302, 305, and 302 opens.
        queue = new Queue<Zone>(queue.OrderBy(zone => zone.Id));
        _pendingBuilds[zoneType] = queue;
        if (queue.TryPeek(out var zoneNeedBuild))
        {
            zoneNeedBuild.OpenBuildableState();
        }
    }
    
    // 移除待建造的区域
    public void RemovePendingBuildZone(Zone zone)
    {
        var zoneType = zone.ZoneBaseInfo.ZoneType;
        if (!_pendingBuilds.TryGetValue(zoneType, out var queue))
        {
            return;
        }

        if (queue.Count == 0)
        {
            return;
        }

        queue.Dequeue();
        
        if (queue.TryPeek(out var zoneNeedBuild))
        {
            zoneNeedBuild.OpenBuildableState();
        }
    }
}
