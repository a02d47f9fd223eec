/*
 * Matches cleaning work to registered cleaner nodes. Trash bins and global vomit go to the first
 * available cleaner in registration order, or are queued when none is free. Cleaners later pull
 * the nearest queued bin or the oldest queued vomit. When the map is about to change, tracked
 * auto-release vomit and queued global vomit are destroyed and their lists cleared.
 */
using System.Collections.Generic;
using AlkaidEngine;
using UnityEngine;

public class CleanDispatchSystem : GameSystem
{
    /// <summary>
    /// The set and the list hold the same bins, and each add and remove touches both. The set gives
    /// fast Contains checks, and the list gives an ordered scan.
    /// </summary>
    private HashSet<TrashBinFacility> _pendingCleanTrashBinSet = new HashSet<TrashBinFacility>();
    private List<TrashBinFacility> _pendingCleanTrashBinList = new List<TrashBinFacility>();
    /// <summary>
    /// Registration order is the order in which cleaners are tried.
    /// </summary>
    private List<CleanerNode> _cleanerNodeList = new List<CleanerNode>();
    
    /// <summary>
    /// Tracked only so the map-change cleanup can destroy these objects.
    /// </summary>
    private List<VomitContainerAgent> _autoReleaseVomitList = new List<VomitContainerAgent>();
    private List<VomitContainerAgent> _globalVomitList = new List<VomitContainerAgent>();

    public override void Init()
    {
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
    }

    public void RegisterCleanerNode(CleanerNode cleanerNode)
    {
        _cleanerNodeList.Add(cleanerNode);
    }

    public void AddPendingCleanTrashBin(TrashBinFacility trashBin)
    {
        // A queued bin is offered again, as a cleaner may have come free since it was queued, and
        // leaves the queue when one takes it. A bin handed straight to a cleaner is never recorded,
        // so the same bin can be dispatched twice.
        if (_pendingCleanTrashBinSet.Contains(trashBin))
        {
            if (AssignCleanerToTrashBin(trashBin))
            {
                _pendingCleanTrashBinSet.Remove(trashBin);
                _pendingCleanTrashBinList.Remove(trashBin);
            }
            return;
        }
        
        if (AssignCleanerToTrashBin(trashBin))
        {
            return;
        }
        
        _pendingCleanTrashBinSet.Add(trashBin);
        _pendingCleanTrashBinList.Add(trashBin);
    }

    public void AddAutoReleaseVomit(VomitContainerAgent vomit)
    {
        _autoReleaseVomitList.Add(vomit);
    }
    
    public void RemoveAutoReleaseVomit(VomitContainerAgent vomit)
    {
        _autoReleaseVomitList.Remove(vomit);
    }

    public void AddGlobalVomit(VomitContainerAgent vomit)
    {
        if (AssignCleanerToGlobalVomit(vomit))
        {
            return;
        }
        
        // Queued only when no cleaner is free. The clean-up guide is then offered if the player
        // hasn't completed it.
        _globalVomitList.Add(vomit);

        if (!GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.CleanUp))
        {
            GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.CleanUp);
        }
    }

    /// <summary>
    /// FIFO: returns the oldest queued vomit and removes it, or null when the queue is empty.
    /// </summary>
    public PollutantAgent PopTheFirstVomitContainerAgent()
    {
        if (_globalVomitList.Count == 0)
        {
            return null;
        }

        var result = _globalVomitList[0];
        _globalVomitList.RemoveAt(0);
        return result;
    }

    /// <summary>
    /// Compares squared distances to skip square roots. Strict &lt; keeps the earlier bin on ties.
    /// Returning a bin removes it from both collections, so calling this claims it, and an empty
    /// queue gives null.
    /// </summary>
    public TrashBinFacility GetNearestPendingCleanTrashBin(Vector3 position)
    {
        TrashBinFacility result = null;
        float minDist = float.MaxValue;
        foreach (var trashBin in _pendingCleanTrashBinList)
        {
            float dist = (position - trashBin.Position).sqrMagnitude;
            if (dist < minDist)
            {
                minDist = dist;
                result = trashBin;
            }
        }

        if (result != null)
        {
            _pendingCleanTrashBinSet.Remove(result);
            _pendingCleanTrashBinList.Remove(result);
        }
        
        return result;
    }
    
    private bool AssignCleanerToTrashBin(TrashBinFacility trashBin)
    {
        foreach (var cleanerNode in _cleanerNodeList)
        {
            if (cleanerNode.IsCleanerAvailable())
            {
                // The first available cleaner wins, and no distance is considered.
                cleanerNode.StartToWork(trashBin, SimulateDirector.CancelToken);
                return true;
            }
        }
        return false;
    }
    
    private bool AssignCleanerToGlobalVomit(PollutantAgent pollutantAgent)
    {
        foreach (var cleanerNode in _cleanerNodeList)
        {
            if (cleanerNode.IsCleanerAvailable())
            {
                // Starts the clean without awaiting it, so the node counts as assigned as soon as
                // the call returns.
                cleanerNode.StartToCleanGlobalVomit(pollutantAgent, SimulateDirector.CancelToken).Forget();
                return true;
            }
        }
        return false;
    }

    private void OnWillChangeMap(int mapId)
    {
        foreach (var vomit in _autoReleaseVomitList)
        {
            vomit.OnDestroy();
        }
        _autoReleaseVomitList.Clear();
        
        foreach (var vomit in _globalVomitList)
        {
            vomit.OnDestroy();
        }
        _globalVomitList.Clear();
    }
}
