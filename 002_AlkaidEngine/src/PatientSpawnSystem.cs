/*
 * Builds weighted pools of patient spawn IDs and spawn subdistricts from the neighborhood
 * unlock-level config for the current map, and spawns patients from them. The pools are built on
 * game start and rebuilt on each neighborhood unlock; UpdateSubDistrictStatus supplies which
 * subdistricts are open. Outside legacy mode, waiting points from the world meta info are split
 * into layer 0 and layer 1, filled with waiting patients, and tracked as WaitingSlots per spawn
 * ID. Each later spawn sends a reached waiting patient into its procedure, moves a layer-1 patient
 * of the same ID forward, and puts the new patient in the freed slot. On unlock, waiting counts
 * move from the previous level to the current one by adding or removing patients.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;

[SystemPriority(100)]
public class PatientSpawnSystem : GameSystem
{
    /// <summary>
    /// Weighted pools of spawn-data IDs, filled from PatientPool and FixedPatientPool; SpawnPatient
    /// looks each picked ID up in PatientSpawnDataTable.
    /// </summary>
    private readonly RandomWeightSelector _randomPatientSelector = new();
    private readonly RandomWeightSelector _fixedRandomPatientSelector = new();

    /// <summary>
    /// Weighted pools of subdistrict IDs holding only entries whose status in _subDistrictStatusDic
    /// is true.
    /// </summary>
    private readonly RandomWeightSelector _randomSubdistrictSelector = new();
    private readonly RandomWeightSelector _fixedRandomSubdistrictSelector = new();

    /// <summary>
    /// Keyed by a zone's first subdistrict ID; once a key is true it stays true, because
    /// UpdateSubDistrictStatus returns early for it.
    /// </summary>
    private readonly Dictionary<int, bool> _subDistrictStatusDic = new();
    /// <summary>
    /// Free waiting points per layer: they are handed out with SelectUniqueOne, and
    /// RemoveFromWaitingSlot adds a point back when its patient is removed.
    /// </summary>
    private readonly RandomWeightSelector<WaitingPoint> _waitingPointSelector0 = new();
    private readonly RandomWeightSelector<WaitingPoint> _waitingPointSelector1 = new();

    //这两个会有交集
    private readonly Dictionary<int, List<WaitingSlot>> _waitingPointDic0 = new();
    /// <summary>
    /// Waiting slots per spawn ID for each layer; SpawnPatient moves patients from a layer-1 slot
    /// into a layer-0 slot of the same spawn ID.
    /// </summary>
    private readonly Dictionary<int, List<WaitingSlot>> _waitingPointDic1 = new();

    /// <summary>
    /// Flat list of every slot in both dictionaries, kept in step by AddToWaitingSlot and
    /// RemoveFromWaitingSlot.
    /// </summary>
    private readonly List<WaitingSlot> _allWaitingSlot = new();
    /// <summary>
    /// Spawns since the last unlock or map change; SpawnPatient(TriageNode) multiplies each by its
    /// interval time to decide which pool is due next.
    /// </summary>
    private int _fixedSpawnCount;
    private int _normalSpawnCount;
    private GameConfig.NeighborhoodUnlockLevelRewardConfig _neighborhoodUnlockLevelRewardConfig;
    /// <summary>
    /// Linked to SimulateDirector.CancelToken in OnGameStart and cancelled on map change, which
    /// stops spawn tasks started with its token.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    private bool _useLegacySpawnMethod;

    /// <summary>
    /// OnGameStart has to fire before any spawn call, because it loads the config and creates the
    /// token source that the spawn methods read.
    /// </summary>
    public override void Init()
    {
        GameEvent.AddEventListener(HospitalEvent.OnNeighborhoodUnlock, OnNeighborhoodUnlock);
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
        GameEvent.AddEventListener(HospitalEvent.OnGameStart, OnGameStart);
    }

    /// <summary>
    /// Records whether the zone's first subdistrict is open and, while in game, rebuilds the
    /// subdistrict selectors; zones with an existing but unavailable parent are skipped.
    /// </summary>
    public void UpdateSubDistrictStatus(Zone zone)
    {
        if (zone.ParentZone != null && !zone.ParentZone.Available)
        {
            return;
        }

        if (_subDistrictStatusDic.TryGetValue(zone.SubDistricts[0], out var status) && status)
        {
            return;
        }

        _subDistrictStatusDic[zone.SubDistricts[0]] = zone.Available;

        // Before InGame only the status is stored; the BuildSpawnPool call in OnGameStart later
        // builds the selectors from it.
        if (SimulateDirector.Instance.WorldState != SimulateWorldState.InGame)
        {
            return;
        }

        SetupSubdistrictSelector();
    }

    /// <summary>
    /// Loads the reward config for the player's unlock level and the given map, refills both
    /// patient pools, then rebuilds the subdistrict selectors from the same config.
    /// </summary>
    private void BuildSpawnPool(int mapID)
    {
        var level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;

        var tables = GameBase.Singleton<ConfigProvider>.Instance.Tables;

        _neighborhoodUnlockLevelRewardConfig = tables.NeighborhoodUnlockLevelRewardTable.Get(level, mapID);
        //本次为空，那么使用上期的
        if (_neighborhoodUnlockLevelRewardConfig == null)
        {
            // Only one level back is tried: with no row at level 5, the level 4 row is used.
            _neighborhoodUnlockLevelRewardConfig = tables.NeighborhoodUnlockLevelRewardTable.Get(level - 1, mapID);
        }

        _randomPatientSelector.Clear();
        // 随机出现的病人
        foreach (var item in _neighborhoodUnlockLevelRewardConfig.PatientPool)
        {
            _randomPatientSelector.Add(item.Weight, item.Value);
        }

        _fixedRandomPatientSelector.Clear();
        // 固定出现的病人
        foreach (var item in _neighborhoodUnlockLevelRewardConfig.FixedPatientPool)
        {
            _fixedRandomPatientSelector.Add(item.Weight, item.Value);
        }

        SetupSubdistrictSelector();
    }

    /// <summary>
    /// Resets both counters so the fixed and normal schedule starts over. Legacy mode spawns
    /// FixedInitSpawnCount fixed patients into one subdistrict picked once; otherwise waiting
    /// points are brought to the new level's counts.
    /// </summary>
    private void OnNeighborhoodUnlock()
    {
        _fixedSpawnCount = 0;
        _normalSpawnCount = 0;
        BuildSpawnPool(GameSystemLocator.PlayerSystem.CurMapID);

        if (_useLegacySpawnMethod)
        {
            SpawnPatient(_neighborhoodUnlockLevelRewardConfig.FixedInitSpawnCount,
                _fixedRandomPatientSelector, _fixedRandomSubdistrictSelector.SelectOne());
        }
        else
        {
            ReFillPatientToWaitingPoint().Forget();
        }
    }

    /// <summary>
    /// Cancelling stops the old map's spawn and move tasks. The token source stays null until the
    /// next OnGameStart.
    /// </summary>
    private void OnWillChangeMap(int mapID)
    {
        _cancellationTokenSource?.Cancel();
        _cancellationTokenSource?.Dispose();
        _cancellationTokenSource = null;
        _fixedSpawnCount = 0;
        _normalSpawnCount = 0;
    }

    private void OnGameStart()
    {
        BuildSpawnPool(GameSystemLocator.PlayerSystem.CurMapID);

        _cancellationTokenSource =
            CancellationTokenSource.CreateLinkedTokenSource(SimulateDirector.CancelToken);
    }

    //设置可以刷人的地块
    private void SetupSubdistrictSelector()
    {
        _randomSubdistrictSelector.Clear();
        _fixedRandomSubdistrictSelector.Clear();

        foreach (var item in _neighborhoodUnlockLevelRewardConfig.SpawnSubareaPool)
        {
            if (_subDistrictStatusDic.TryGetValue(item.Value, out var status) && status)
            {
                _randomSubdistrictSelector.Add(item.Weight, item.Value);
            }
        }

        foreach (var item in _neighborhoodUnlockLevelRewardConfig.FixedSpawnSubareaPool)
        {
            if (_subDistrictStatusDic.TryGetValue(item.Value, out var status) && status)
            {
                _fixedRandomSubdistrictSelector.Add(item.Weight, item.Value);
            }
        }
    }

    /// <summary>
    /// Spawns one patient for each node with bValidate set in the zone returned for (1, Triage);
    /// with no such zone, one patient spawns without a triage node.
    /// </summary>
    public void SpawnPatient()
    {
        var zone = GameSystemLocator.HospitalDispatchSystem
            .GetZoneByFunction((1, GameConfig.ZoneFunctionType.Triage));
        if (zone == null)
        {
            SpawnPatient(null);
            return;
        }

        for (var i = 0; i < zone.DTNodes.Count; i++)
        {
            if (zone.DTNodes[i].bValidate)
            {
                SpawnPatient(zone.DTNodes[i] as TriageNode);
            }
        }
    }

    /// <summary>
    /// Picks the pool whose next scheduled time comes first. Example: FixedSpawnIntervalTime 30 and
    /// SpawnIntervalTime 10 give normal spawns at counts (0,0) and (0,1). At (0,2) the times are 30
    /// and 30, and a tie goes to fixed. Fixed is also used whenever the normal pool is empty.
    /// Patients are placed in subdistrict 1.
    /// </summary>
    public void SpawnPatient(TriageNode triageNode)
    {
        int nextFixedSpawnTime = (_fixedSpawnCount + 1) * _neighborhoodUnlockLevelRewardConfig.FixedSpawnIntervalTime;
        int nextNormalSpawnTime = (_normalSpawnCount + 1) * _neighborhoodUnlockLevelRewardConfig.SpawnIntervalTime;

        if (nextFixedSpawnTime <= nextNormalSpawnTime || _randomPatientSelector.ItemCount == 0)
        {
            _fixedSpawnCount++;
            SpawnPatient(1, _fixedRandomPatientSelector, 1, triageNode);
        }
        else
        {
            SpawnPatient(1, _randomPatientSelector, 1, triageNode);
            _normalSpawnCount++;
        }
    }

    // 随机等候区出现
    public async UniTask FillPatientToWaitingPoint()
    {
        if (_useLegacySpawnMethod)
        {
            return;
        }

        FillRandomSelect();
        _waitingPointDic0.Clear();
        _waitingPointDic1.Clear();
        _allWaitingSlot.Clear();

        var taskList = new List<UniTask>();
        foreach (var info in _neighborhoodUnlockLevelRewardConfig.WaitingPatients)
        {
            int count = info.Count;
            var spawnData = GameBase.Singleton<ConfigProvider>.Instance.Tables.PatientSpawnDataTable.Get(info.SpawnID);
            while (count > 0)
            {
                count--;
                // Layer 0 is used until its selector has no items left, then layer 1.
                var (waitingPointSelector, layer) = GetSelector();
                var waitingPoint = waitingPointSelector.SelectUniqueOne();
                var patient = MemoryPool.Acquire<Patient>();
                patient.Init(1, spawnData);
                var uniTask = patient.SpawnToWaitingPoint(waitingPoint, _cancellationTokenSource.Token);
                AddToWaitingSlot(patient, waitingPoint, layer);
                taskList.Add(uniTask);
            }
        }

        await UniTask.WhenAll(taskList);
    }

    public void FillPatient()
    {
        FillPatientToWaitingPoint().Forget();
    }

    /// <summary>
    /// Runs only after the PharmacyBuilt guide is completed. Compares the previous level's
    /// WaitingPatients with the current config's and removes or adds waiting patients per spawn ID
    /// by the difference.
    /// </summary>
    private async UniTaskVoid ReFillPatientToWaitingPoint()
    {
        if(!GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.PharmacyBuilt))
        {
            return;
        }

        var tables = GameBase.Singleton<ConfigProvider>.Instance.Tables;
        // The previous config is read for the current map.
        var old = tables.NeighborhoodUnlockLevelRewardTable.Get(GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel - 1,
            GameSystemLocator.PlayerSystem.CurMapID);
        var newer = _neighborhoodUnlockLevelRewardConfig;
        // The differences come sorted with negative counts first, so removals free waiting points
        // before additions take them.
        var differences = CalculateDifference(old.WaitingPatients, newer.WaitingPatients);

        var taskList = new List<UniTask>();
        foreach (var diff in differences)
        {
            if (diff.Count < 0)
            {
                RemoveFromWaitingSlot(-diff.Count, diff.SpawnID);
            }
            else if (diff.Count > 0)
            {
                var spawnData = tables.PatientSpawnDataTable.Get(diff.SpawnID);
                for (int i = 0; i < diff.Count; i++)
                {
                    var (waitingPointSelector, layer) = GetSelector();
                    var waitingPoint = waitingPointSelector.SelectUniqueOne();
                    // No free point is left; only this spawn ID's loop stops, and later IDs still
                    // try and stop the same way.
                    if (waitingPoint == null)
                    {
                        break;
                    }

                    var patient = MemoryPool.Acquire<Patient>();
                    patient.Init(1, spawnData);
                    var uniTask = patient.SpawnToWaitingPoint(waitingPoint, SimulateDirector.CancelToken);
                    AddToWaitingSlot(patient, waitingPoint, layer);
                    taskList.Add(uniTask);
                }
            }
        }

        await UniTask.WhenAll(taskList);
    }

    /// <summary>
    /// Removes up to count waiting patients of spawnDataID at random, layer 0 first and then layer
    /// 1. Each removed patient is dropped from the director and destroyed, and its point is
    /// returned to its layer's selector.
    /// </summary>
    private void RemoveFromWaitingSlot(int count, int spawnDataID)
    {
        if (_waitingPointDic0.TryGetValue(spawnDataID, out var slots0))
        {
            while (count > 0)
            {
                var (i, slot) = slots0.GetRandomIndexAndItem();
                // Index -1 is taken as the list having no more slots.
                if (i == -1)
                {
                    break;
                }

                count--;
                slots0.RemoveAt(i);
                _allWaitingSlot.Remove(slot);
                SimulateDirector.Instance.RemovePatient(slot.Patient);
                slot.Patient.Destroy();
                _waitingPointSelector0.Add(1, slot.WaitingPoint);
            }
        }

        // Layer 0 covered the whole count.
        if (count <= 0)
        {
            return;
        }

        if (_waitingPointDic1.TryGetValue(spawnDataID, out var slots1))
        {
            while (count > 0)
            {
                var (i, slot) = slots1.GetRandomIndexAndItem();
                if (i == -1)
                {
                    break;
                }

                count--;
                slots1.RemoveAt(i);
                _allWaitingSlot.Remove(slot);
                SimulateDirector.Instance.RemovePatient(slot.Patient);
                slot.Patient.Destroy();
                _waitingPointSelector1.Add(1, slot.WaitingPoint);
            }
        }
    }

    //is Reached
    private void AddToWaitingSlot(Patient patient, WaitingPoint waitingPoint, int layer)
    {
        var waitingSlot = new WaitingSlot { Patient = patient, WaitingPoint = waitingPoint, Reached = true };

        if (layer == 0)
        {
            if (!_waitingPointDic0.TryGetValue(patient.SpawnDataID, out var list))
            {
                list = new List<WaitingSlot>();
                _waitingPointDic0[patient.SpawnDataID] = list;
            }

            list.Add(waitingSlot);
        }
        else
        {
            if (!_waitingPointDic1.TryGetValue(patient.SpawnDataID, out var list))
            {
                list = new List<WaitingSlot>();
                _waitingPointDic1[patient.SpawnDataID] = list;
            }

            list.Add(waitingSlot);
        }

        _allWaitingSlot.Add(waitingSlot);
    }

    private (RandomWeightSelector<WaitingPoint>, int) GetSelector()
    {
        if (_waitingPointSelector0.ItemCount > 0)
        {
            return (_waitingPointSelector0, 0);
        }

        return (_waitingPointSelector1, 1);
    }

    /// <summary>
    /// Refills both selectors from the meta info's waiting points, each with weight 1, so every
    /// point is equally likely.
    /// </summary>
    private void FillRandomSelect()
    {
        _waitingPointSelector0.Clear();
        _waitingPointSelector1.Clear();

        //有至0配置没有配至1的情况，保险起见目前只以此为准
        var waitingPointInfo = SimulateDirector.Instance.SimulationWorldMetaInfo.PatientWaitingPoint[0];

        foreach (var waitingInfo in waitingPointInfo.WaitingPointInfoList)
        {
            foreach (var waitingPoint in waitingInfo.WaitingPointList)
            {
                if (waitingInfo.Layer == 0)
                {
                    _waitingPointSelector0.Add(1, waitingPoint);
                }
                else
                {
                    _waitingPointSelector1.Add(1, waitingPoint);
                }
            }
        }
    }

    /// <summary>
    /// Each loop waits the Formula interval, then spawns GetSpawnPatientNum patients into one
    /// random open subdistrict, unless the config's SpawnCount is 0. Cancelling the token ends the
    /// loop, either at the check or inside Delay.
    /// </summary>
    private async UniTask SpawnPatientRandomly(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            await UniTask.Delay(Formula.GetSpawnPatientIntervalTime(), cancellationToken: token);
            int spawnNum = Formula.GetSpawnPatientNum();
            if (_neighborhoodUnlockLevelRewardConfig.SpawnCount != 0)
            {
                SpawnPatient(spawnNum, _randomPatientSelector, _randomSubdistrictSelector.SelectOne());
            }
        }
    }

    /// <summary>
    /// Returns at once if the fixed pool is empty; otherwise spawns FixedSpawnCount fixed patients
    /// after every fixed interval.
    /// </summary>
    private async UniTask SpawnPatientFixed(CancellationToken token)
    {
        if (_fixedRandomPatientSelector.ItemCount == 0)
        {
            return;
        }

        while (!token.IsCancellationRequested)
        {
            await UniTask.Delay(Formula.GetSpawnPatientIntervalTimeFixed(), cancellationToken: token);
            int spawnNum = _neighborhoodUnlockLevelRewardConfig.FixedSpawnCount;
            SpawnPatient(spawnNum, _fixedRandomPatientSelector,
                _fixedRandomSubdistrictSelector.SelectOne());
        }
    }

    /// <summary>
    /// Creates nums patients with IDs picked from selector and registers each with the director.
    /// Legacy mode sends every patient straight into the world. Otherwise, the patient takes over a
    /// reached waiting slot of the same spawn ID where one exists, and walks freely into the world
    /// where none does. Returns without spawning when the selector is empty.
    /// </summary>
    private void SpawnPatient(int nums, RandomWeightSelector selector, int subDistrict, TriageNode triageNode = null)
    {
        if (selector.ItemCount == 0)
        {
            return;
        }

        for (int i = 0; i < nums; i++)
        {
            var randomValue = selector.SelectOne();
            var spawnData = GameBase.Singleton<ConfigProvider>.Instance.Tables.PatientSpawnDataTable.Get(randomValue);
            var patient = MemoryPool.Acquire<Patient>();
            patient.Init(subDistrict, spawnData);

            if (_useLegacySpawnMethod)
            {
                patient.SpawnToWorld(SimulateDirector.CancelToken).Forget();
            }
            else
            {
                // A reached layer-0 patient of this ID starts its procedure, at triageNode when
                // one is given.
                var (firstIndex, firstWaitingSlot) = GetRandomIndexAndItem(_waitingPointDic0, randomValue);
                if (firstIndex != -1)
                {
                    if (triageNode != null)
                    {
                        firstWaitingSlot.Patient.StartProcedureByTriageNode(triageNode);
                    }
                    else
                    {
                        firstWaitingSlot.Patient.StartProcedure();
                    }


                    // The layer-1 patient moves up into the layer-0 slot and the new patient takes
                    // the layer-1 slot. Both slots are marked not reached, so
                    // GetRandomIndexAndItem will not pick them while Reached stays false.
                    var (secondIndex, secondWaitingSlot) = GetRandomIndexAndItem(_waitingPointDic1, randomValue);
                    if (secondIndex != -1)
                    {
                        secondWaitingSlot.Patient.MoveToWaitingSlot(firstWaitingSlot).Forget();
                        firstWaitingSlot.Patient = secondWaitingSlot.Patient;
                        firstWaitingSlot.Reached = false;
                        secondWaitingSlot.Patient = patient;
                        secondWaitingSlot.Reached = false;
                        patient.SpawnToWorld(secondWaitingSlot, _cancellationTokenSource.Token).Forget();
                    }
                    else
                    {
                        firstWaitingSlot.Patient = patient;
                        firstWaitingSlot.Reached = false;
                        patient.SpawnToWorld(firstWaitingSlot, _cancellationTokenSource.Token).Forget();
                    }
                }
                else
                {
                    // With no layer-0 match, a reached layer-1 patient starts its procedure and
                    // the new patient replaces it in that slot.
                    var (secondIndex, secondWaitingSlot) = GetRandomIndexAndItem(_waitingPointDic1, randomValue);
                    if (secondIndex != -1)
                    {
                        if (triageNode != null)
                        {
                            secondWaitingSlot.Patient.StartProcedureByTriageNode(triageNode);
                        }
                        else
                        {
                            secondWaitingSlot.Patient.StartProcedure();
                        }

                        secondWaitingSlot.Patient = patient;
                        secondWaitingSlot.Reached = false;
                        patient.SpawnToWorld(secondWaitingSlot, _cancellationTokenSource.Token).Forget();
                    }
                    else
                    {
                        patient.SpawnToWorld(_cancellationTokenSource.Token).Forget();
                    }
                }
            }

            SimulateDirector.Instance.AddPatient(patient);
        }
    }


    /// <summary>
    /// Tries up to 100 random picks for a slot with Reached set. It returns (-1, null) for a
    /// missing or empty list, or when all 100 picks hit unreached slots, so a reached slot can be
    /// missed by chance.
    /// </summary>
    private (int, WaitingSlot) GetRandomIndexAndItem(Dictionary<int, List<WaitingSlot>> waitingDic, int spawnID)
    {
        if (waitingDic.TryGetValue(spawnID, out var slotsList))
        {
            if (slotsList.Count == 0)
            {
                return (-1, null);
            }

            int count = 0;
            while (count < 100)
            {
                count++;
                var (index, slot) = slotsList.GetRandomIndexAndItem();
                if (slot.Reached)
                {
                    return (index, slot);
                }
            }
        }

        return (-1, null);
    }

    /// <summary>
    /// Gives b's count minus a's for each spawn ID; IDs only in a get -count and IDs only in b get
    /// +count. Zero differences are kept. Example: a {7:3, 8:2} and b {7:5, 9:1} give (8,-2),
    /// (9,1), (7,2) after sorting. ToDictionary throws if b repeats a SpawnID.
    /// </summary>
    public static List<PatientWaitingDiff> CalculateDifference(List<GameConfig.WaitingPatientInfo> a,
        List<GameConfig.WaitingPatientInfo> b)
    {
        var bDict = b.ToDictionary(info => info.SpawnID);
        var differences = new List<PatientWaitingDiff>();

        foreach (var infoA in a)
        {
            if (bDict.TryGetValue(infoA.SpawnID, out var infoB))
            {
                // 如果 b 中存在相同的 SpawnID，则计算差值
                differences.Add(new PatientWaitingDiff(infoB.SpawnID, infoB.Count - infoA.Count));
                bDict.Remove(infoA.SpawnID);
            }
            else
            {
                // 如果 b 中不存在相同的 SpawnID，则将 count 设定为 -A.Count
                differences.Add(new PatientWaitingDiff(infoA.SpawnID, -infoA.Count));
            }
        }

        // 处理剩余的 b 中的元素
        foreach (var infoB in bDict.Values)
        {
            differences.Add(new PatientWaitingDiff(infoB.SpawnID, infoB.Count));
        }

        // 排序，保证删除逻辑先行
        differences.Sort((x, y) => x.Count.CompareTo(y.Count));
        return differences;
    }
}

/// <summary>
/// One CalculateDifference entry: a positive Count means waiting patients to add, a negative one
/// means patients to remove.
/// </summary>
public class PatientWaitingDiff
{
    public int SpawnID;
    public int Count;

    public PatientWaitingDiff(int spawnID, int count)
    {
        SpawnID = spawnID;
        Count = count;
    }
}
