/*
 * Models a trash bin's fill level. Each AddLitter call raises a load count, and its ratio to the
 * GarbageCapacity attribute selects one of three fill visuals; from TrashBinLoadP2 up it also
 * queues the bin for cleaning. Litter above capacity becomes overflow, spilled into pooled litter
 * containers at random zone spawn points and mirrored in the zone's overflow count. Vomit is
 * tracked in its own list and totals. Capacity and visuals exist only after OnSpawned.
 */
using System;
using System.Collections.Generic;
using AlkaidEngine;
using GameConfig;
using UnityEngine;

public class TrashBinFacility : Facility
{
    private TrashBinConfig _trashBinConfig;
    private float _loadRate;
    private int _loadLitterCount;
    private int _trashBinCapacity;
    private int _overFlowTotal; //多余的垃圾数
    private int _vomitLitterTotal;//呕吐物的垃圾数
    private List<LitterContainerAgent> _overFlowLitters = new();//用于表现垃圾溢出的区域
    private List<PollutantAgent> _vomitAgents = new();//用于保存手术区域呕吐物的引用

    public List<LitterContainerAgent> OverFlowLitters => _overFlowLitters;
    public List<PollutantAgent> VomitAgents => _vomitAgents;

    
    private GameObject _smallStateObj;
    private GameObject _halfStateObj;
    private GameObject _fullStateObj;

    private bool _isSmallVisible = true;
    private bool _isMiddleVisible = true;
    private bool _isBigVisible = true;

    public bool IsInClean { get; set; } //是否处于清洁队列


    public TrashBinFacility(Zone zone, FacilityMetaNode metaNode) : base(zone, metaNode)
    {
        SetupCleanArea();
        IsInClean = false;
    }

    protected override void OnSpawned()
    {
        base.OnSpawned();
        // Capacity is read on every spawn, so a reloaded model picks up the new level's capacity.
        _trashBinCapacity = (int)GetAttributeByType(AttributeType.GarbageCapacity);
        _isSmallVisible = true;
        _isMiddleVisible = true;
        _isBigVisible = true;
        _smallStateObj = FacilityGo.transform.Find("2nd_Layer/@state_little").gameObject;
        _halfStateObj = FacilityGo.transform.Find("2nd_Layer/@state_half").gameObject;
        _fullStateObj = FacilityGo.transform.Find("2nd_Layer/@state_full").gameObject;
        RefreshTrashBinState();
    }

    private void SetupCleanArea()
    {
        foreach (var trashBin in Zone.MetaNodeNode.TrashBins)
        {
            // Matches the zone's trash-bin entry by facility instance id, then gives each of its
            // clean-area colliders a trigger owned by this bin.
            if (trashBin.TrashBinNode.FacilityInstanceID == Id)
            {
                _trashBinConfig = trashBin;
                foreach (var trashClean in _trashBinConfig.CleanAreaColliders)
                {
                    trashClean.gameObject.GetOrAddComponent<CleanAreaTrigger>().SetOwner(this);
                }
            }
        }
    }

    public void AddLitter(int litterCount)
    {
        _loadLitterCount += litterCount;
        // Rate and visuals update only after the first spawn, when capacity and the state objects
        // exist. The count and the overflow check run regardless.
        if (_bValidate)
        {
            _loadRate = (float)_loadLitterCount / _trashBinCapacity;
            RefreshTrashBinState();
        }

        //计算溢出的垃圾
        RefreshOverFollowLitter();
    }

    public void OnSweepUp()
    {
        // A sweep removes one capacity's worth and clamps at 0, but the rate resets to 0 even if
        // litter remains. For example, a count of 15 with capacity 10 leaves 5 at rate 0.
        _loadLitterCount -= _trashBinCapacity;
        _loadLitterCount = Math.Max(0, _loadLitterCount);
        _loadRate = 0f;
        RefreshTrashBinState();
    }

    //清除溢出的垃圾
    public void DecreaseOverFlowCount(int count)
    {
        // The local totals are clamped at 0, while the zone's overflow count is reduced by the
        // full amount.
        _overFlowTotal -= count;
        _overFlowTotal = Math.Max(0, _overFlowTotal);
        _loadLitterCount -= count;
        _loadLitterCount = Math.Max(0, _loadLitterCount);
        Zone.OverFlowLitterCount -= count;
    }

    /// <summary>
    /// 判断是先处理垃圾还是先解决病人需求
    /// </summary>
    /// <returns></returns>
    public bool NeedCleanFirst()
    {
        if (!HasBuilt())
        {
            return false;
        }

        // True only for a built bin at or above TrashBinLoadP2.
        if (_loadRate < GameSettings.TrashBinLoadP2)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 往垃圾桶添加呕吐物
    /// </summary>
    public void AddVomitInstance(PollutantAgent vomit)
    {
        _vomitAgents.Add(vomit);
        _vomitLitterTotal += vomit.GetLitterCount();//将呕吐物添加到垃圾桶
        Zone.VomitLitterCount += vomit.GetLitterCount();//将呕吐物添加到诊区上

        // The bin is queued only while IsInClean is unset.
        if (!IsInClean)
        {
            GameSystemLocator.CleanDispatchSystem.AddPendingCleanTrashBin(this);
        }
        
        //清洁引导
        if (!GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.CleanUp))
        {
            GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.CleanUp);
        }
    }
    
    /// <summary>
    /// 设置垃圾桶状态
    /// 垃圾桶固定点刷新的垃圾桶需转换其他垃圾桶状态
    /// </summary>
    private void RefreshTrashBinState()
    {
        // Below P1 no state shows, from P1 up to P2 the small state shows, from P2 up to 1 the
        // half state shows, and at 1 or more the full state shows. From P2 up the bin is also
        // queued unless IsInClean is set.
        if (_loadRate < GameSettings.TrashBinLoadP1)
        {
            SetTrashBinStateVisible(false, false, false);
        }
        else if (_loadRate < GameSettings.TrashBinLoadP2)
        {
            SetTrashBinStateVisible(true, false, false);
        }
        else if (_loadRate >= GameSettings.TrashBinLoadP2)
        {
            //当溢出的垃圾桶 可能需要清洁
            if (!IsInClean)
            {
                GameSystemLocator.CleanDispatchSystem.AddPendingCleanTrashBin(this);
            }

            if (_loadRate >= 1f)
            {
                SetTrashBinStateVisible(false, false, true);
            }
            else
            {
                SetTrashBinStateVisible(false, true, false);
            }
        }
    }

    private void SetTrashBinStateVisible(bool isSmallVisible, bool isMiddleVisible, bool isBigVisible)
    {
        _smallStateObj.SetActive(isSmallVisible, ref _isSmallVisible);
        _halfStateObj.SetActive(isMiddleVisible, ref _isMiddleVisible);
        _fullStateObj.SetActive(isBigVisible, ref _isBigVisible);
    }

    //计算溢出的垃圾
    private void RefreshOverFollowLitter()
    {
        // Overflow only grows here. For example, capacity 10, load 14 and a recorded overflow of 2
        // give 4 and add 2. A new overflow that is not positive, or is below the recorded total,
        // changes nothing.
        var newOverFlow = _loadLitterCount - _trashBinCapacity;
        if (newOverFlow <= 0 || newOverFlow < _overFlowTotal)
            return;
        // 最新的溢出垃圾数减去之前的溢出垃圾数
        var addLitter = newOverFlow - _overFlowTotal;
            
        _overFlowTotal += addLitter;
        Zone.OverFlowLitterCount += addLitter;
        
        // Added litter first fills the newest container, and its returned surplus goes into a
        // fresh container.
        var leftCount = GetDefaultLitterContainer().AddLitter(addLitter);
        if (leftCount > 0)
        {
            MakeLitterContainer().AddLitter(leftCount);
        }

        // Only unbuilt bins are queued from here; built bins are queued by RefreshTrashBinState.
        if (!IsInClean && !HasBuilt())
        {
            GameSystemLocator.CleanDispatchSystem.AddPendingCleanTrashBin(this);
        }

        if (!GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.CleanUp))
        {
            GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.CleanUp);
        }
    }

    private LitterContainerAgent GetDefaultLitterContainer()
    {
        // With no containers yet, a new one is created and becomes the default.
        if (_overFlowLitters.Count == 0)
        {
            return MakeLitterContainer();
        }
        return _overFlowLitters[_overFlowLitters.Count - 1];
    }

    private LitterContainerAgent MakeLitterContainer()
    {
        var litterContainer = MemoryPool.Acquire<LitterContainerAgent>();
        // Config spawn points are offsets from the zone meta node's position, and one is picked at
        // random.
        Vector3 spawnPos = _trashBinConfig.LitterSpawnPos.GetRandomItem() + Zone.MetaNodeNode.transform.position;
        litterContainer.Init(spawnPos);
        _overFlowLitters.Add(litterContainer);
        return litterContainer;
    }
}
