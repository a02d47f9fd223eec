/*
 * Singleton that builds and runs the simulated hospital world for the current map. It loads the
 * scene, turns the scene's meta node tree into zones, facilities, staff and service nodes, sets
 * each zone's state, spawns owned facilities and staff, then wires up input, music and UI. Init
 * subscribes once to engine and game events, and Tick forwards every frame to each live patient.
 * ChangeMap tears the world down and calls BuildSimulateWorld again, which replaces WorldCTS so
 * async work started for the old map is cancelled. Mouse clicks are raycast and routed to a zone,
 * patient, piggy bank or ribbon-cutting handler.
 */
using System.Collections.Generic;
using System.Threading;
using AlkaidEngine;
using AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using YooAsset;

public class SimulateDirector : Singleton<SimulateDirector>
{
    /// <summary>
    /// Exposes the live list itself, so callers see every AddPatient and RemovePatient change.
    /// </summary>
    public List<Patient> Patients => _patients;

    /// <summary>
    /// Null until BuildSceneInfo finds the scene's meta root with a SimulationWorldMeta component.
    /// </summary>
    public SimulationWorldMeta SimulationWorldMetaInfo
    {
        get { return _simulationWorldRoot; }
    }


    /// <summary>
    /// Goes Loading, then Building, then InGame during BuildSimulateWorld; ChangeMap sets it back
    /// to Loading.
    /// </summary>
    public SimulateWorldState WorldState { get; private set; }

    /// <summary>
    /// Replaced on each build and cancelled in ChangeMap and TearDown; it is null after TearDown.
    /// </summary>
    public CancellationTokenSource WorldCTS { get; private set; }

    /// <summary>
    /// Registers the listeners that last for the director's whole life. The mouse-click listener is
    /// handled elsewhere: PostBuildSimulateWorld adds it for each world and ChangeMap removes it.
    /// </summary>
    public void Init()
    {
        MonoEventDriver.AddDestroyListener(TearDown);
        GameEvent.AddEventListener(HospitalEvent.OnHospitalLevelUp, OnHospitalLevelUp);
        GameEvent.AddEventListener<int>(ZoneEvent.OnZoneBuildComplete, OnZoneComplete);
        GameEvent.AddEventListener<bool>(AppEvent.CameraMoveInFarLayer, OnCameraMoveInFarLayer);
        MonoEventDriver.AddUpdateListener(Tick);
    }

    /// <summary>
    /// The loop reads Count on every pass, so a patient added during a Tick is ticked in the same
    /// frame.
    /// </summary>
    public void Tick()
    {
        for (int i = 0; i < _patients.Count; i++)
        {
            _patients[i].Tick();
        }
    }

    /// <summary>
    /// The landmark is the parent object of the registered label, so RegisterHospitalName must have
    /// run first.
    /// </summary>
    public GameObject LandMark => _hospitalName.transform.parent.gameObject;

    public void RegisterHospitalName(TextMeshPro hospitalName)
    {
        _hospitalName = hospitalName;
    }

    public void SetHospitalName(string name)
    {
        // The landmark's label is registered by the map scene; a world built without one has no label.
        _hospitalName?.text = name;
    }

    /// <summary>
    /// Returns null on an empty list instead of throwing.
    /// </summary>
    public Patient GetFirstPatient()
    {
        if (_patients.Count == 0)
        {
            return null;
        }

        return _patients[0];
    }

    #region 切换地图

    /// <summary>
    /// The order matters. Patients are destroyed and OnWillChangeMap is sent while the old zones
    /// still exist. The click listener is removed and the state set to Loading before WorldCTS is
    /// cancelled. Zones and timers are cleared last, then there is a one-second wait.
    /// BuildSimulateWorld loads PlayerSystem.CurMapID, not mapID, so that value must have changed
    /// by the time the wait ends.
    /// </summary>
    public async UniTaskVoid ChangeMap(int mapID)
    {
        ModuleLocator.Audio.StopAll(true);
        ModuleLocator.UI.ShowUI<LoadingView>(GameSystemLocator.PlayerSystem.CurMapID, mapID);
        Log.Info($"from {GameSystemLocator.PlayerSystem.CurMapID} Change Map  To {mapID}");
        DestroyPatient();
        GameEvent.Send(HospitalEvent.OnWillChangeMap, mapID);
        RemoveEvent();
        WorldState = SimulateWorldState.Loading;
        WorldCTS.Cancel();
        DestroyZone();
        ModuleLocator.Timer.RemoveAllTimer();
        await UniTask.Delay(1000);
        // Not awaited: ChangeMap returns without waiting for the new world, and the stage report
        // is sent at once.
        BuildSimulateWorld().Forget();
        BIReporter.OnEvent_enter_stage(mapID, false);
    }

    private void RemoveEvent()
    {
        GameEvent.RemoveEventListener<Vector3>(InputEvent.OnMouseClick, OnMouseClick);
    }

    /// <summary>
    /// Clears every per-world lookup along with the zones, so GetZoneById and GetFacilityById
    /// return null until the next build.
    /// </summary>
    private void DestroyZone()
    {
        for (int i = 0; i < _zones.Count; i++)
        {
            _zones[i].Destroy();
        }

        _zones.Clear();
        _zoneDic.Clear();
        _facilitiyDic.Clear();
        _staffs.Clear();
    }

    private void DestroyPatient()
    {
        Log.Info($"当前病人数量:{_patients.Count}");
        for (int i = 0; i < _patients.Count; i++)
        {
            _patients[i].Destroy();
        }

        _patients.Clear();
    }

    #endregion


    /// <summary>
    /// Acts only in free-move camera mode. It casts a ray of up to 500 units against the zone,
    /// patient, piggy bank and ribbon-cutting layers; a miss deselects the current patient.
    /// </summary>
    private void OnMouseClick(Vector3 mousePosition)
    {
        var cameraSys = GameSystemLocator.CameraSystem;
        if (cameraSys.CameraControlState != CameraControlState.FreeMove)
        {
            return;
        }

        // _raycastHits has two slots, so at most two hits are considered per click.
        int hitCount = Physics.RaycastNonAlloc(cameraSys.Camera.ScreenPointToRay(mousePosition), _raycastHits,
            500, LayermaskSettings.ZoneMask | LayermaskSettings.PatientMask | LayermaskSettings.PiggyBankMask |
                  LayermaskSettings.LevelRibbonCuttingMask);
        if (hitCount == 0)
        {
            var patientSys = GameSystemLocator.PatientSystem;
            patientSys.Deselect();
            return;
        }

        var (selectType, realHit) = GetRealSelectObject(_raycastHits, hitCount);
        switch (selectType)
        {
            case SelectObjectType.Zone:
            {
                SelectZone(ref realHit);
            }
                break;
            case SelectObjectType.Patient:
            {
                SelectPatient(ref realHit);
            }
                break;
            case SelectObjectType.PiggyBank:
            {
                SelectPiggyBank(ref realHit);
            }
                break;
            case SelectObjectType.LevelRibbonCutting:
            {
                SelectLevelRibbonCutting(ref realHit);
            }
                break;
        }
    }

    /// <summary>
    /// Scans the hits in buffer order and returns the first one that is a piggy bank, patient or
    /// ribbon cutting. If none is, the click counts as a zone hit on hits[0]. Example: hits [zone,
    /// patient] give Patient with hits[1]; hits [zone] give Zone with hits[0].
    /// </summary>
    private (SelectObjectType type, RaycastHit hit) GetRealSelectObject(RaycastHit[] hits, int count)
    {
        for (int i = 0; i < count; i++)
        {
            if (hits[i].collider.gameObject.layer == LayerSettings.PiggyBank)
            {
                return (SelectObjectType.PiggyBank, hits[i]);
            }

            if (hits[i].collider.gameObject.layer == LayerSettings.Patient)
            {
                return (SelectObjectType.Patient, hits[i]);
            }

            if (hits[i].collider.gameObject.layer == LayerSettings.LevelRibbonCutting)
            {
                return (SelectObjectType.LevelRibbonCutting, hits[i]);
            }
        }

        return (SelectObjectType.Zone, hits[0]);
    }

    private void SelectPatient(ref RaycastHit hit)
    {
        var patientBridge = hit.collider.gameObject.GetComponent<PatientMonoBridge>();
        // A patient-layer collider without a PatientMonoBridge is ignored.
        if (patientBridge == null)
        {
            return;
        }

        patientBridge.OnSelect();
    }

    /// <summary>
    /// Clears any patient selection before the zone handles the click. The collider's ZoneMetaNode
    /// supplies the instance id that is looked up in _zoneDic.
    /// </summary>
    private void SelectZone(ref RaycastHit hit)
    {
        var patientSys = GameSystemLocator.PatientSystem;

        patientSys.Deselect();
        var node = hit.collider.gameObject.GetComponent<ZoneMetaNode>();
        var zone = GetZoneById(node.ZoneInstanceID);
        zone.OnClick();
    }

    private void SelectPiggyBank(ref RaycastHit hit)
    {
        var piggyBank = hit.collider.gameObject.GetComponent<PiggyBankTrigger>();
        piggyBank.OnClick();
    }

    /// <summary>
    /// Hides the ribbon object two levels above the hit transform and turns the UI root back on. It
    /// then opens the unlock view with the current map config and the config for Id + 1, so map 3
    /// leads to 4; GetOrDefault gives the default when no next map exists.
    /// </summary>
    private void SelectLevelRibbonCutting(ref RaycastHit hit)
    {
        var obj = hit.transform.parent.parent;
        obj.gameObject.SetActive(false);
        var playerSystem = GameSystemLocator.PlayerSystem;
        var oldLevelConfig = playerSystem.MapConfig;
        var levelID = playerSystem.MapConfig.Id + 1;
        var newLevelConfig = ConfigProvider.Instance.Tables.MapConfigTable.GetOrDefault(levelID);
        
        ModuleLocator.UI.UIRoot.gameObject.SetActive(true);
        ModuleLocator.UI.ShowUI<UnlockNewDeptView>(oldLevelConfig,newLevelConfig);
    }

    /// <summary>
    /// Steps run in a fixed order: scene load, meta tree parse, state evaluation, facility and
    /// staff spawns awaited one after the other, zone setup, dispatch registration, then post-build
    /// wiring. Patient spawning depends on guide progress. After the pharmacy guide, waiting points
    /// are filled and spawning starts. Failing that, after the opening story, one scripted patient
    /// is placed; otherwise no patients appear.
    /// </summary>
    public async UniTask BuildSimulateWorld()
    {
        WorldState = SimulateWorldState.Loading;
        await LoadScene();
        
        WorldState = SimulateWorldState.Building;

        // The previous source is disposed only here, after the scene load, and a fresh one is made
        // before any spawn work that may read CancelToken.
        WorldCTS?.Dispose();
        WorldCTS = new CancellationTokenSource();

        BuildSceneInfo();
        UpdateSimulateWorld();
        await SpawnOwnedFacility();
        await SpawnOwnedStaff();
        SetupZone();
        RegisterZoneToDispatchCenter();
        PostBuildSimulateWorld();

        GameEvent.Send(AppEvent.GameWorldReady);

        WorldState = SimulateWorldState.InGame;
        GameEvent.Send(HospitalEvent.OnGameStart);
        OpenGameUI().Forget();
        //按退出键可 退到这个界面 由于game start 会再次创建
        if (GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.PharmacyBuilt))
        {
            await GameSystemLocator.PatientSpawnSystem.FillPatientToWaitingPoint();
            GameSystemLocator.PatientSpawnSystem.SpawnPatient();
        }
        
        else if (GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.OpeningStory))
        {
           ProceduralAnimation.PlaceAPatientInScene().Forget();
        }

        BIReporter.OnEvent_loading_end_first();
    }

    /// <summary>
    /// Loads the scene named in the current map's config and reports progress through
    /// LoadSceneProgress. It then refreshes environment lighting and takes the scene's camera.
    /// </summary>
    private async UniTask LoadScene()
    {
        var mapConfig = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        await ModuleLocator.Scene.LoadScene(mapConfig.SceneFile, addMainCamera: false,
            progress: LoadSceneProgress).ToUniTask();
        DynamicGI.UpdateEnvironment();
        GameSystemLocator.CameraSystem.CaptureCameraFromScene();
    }

    /// <summary>
    /// Looks up the single tagged meta root; if it or its SimulationWorldMeta is missing, no zones
    /// are built. Top-level nodes get no parent zone. _zones is then sorted by Zone's own
    /// comparison, and every later loop over it follows that order.
    /// </summary>
    private void BuildSceneInfo()
    {
        var metaRoot = GameObject.FindGameObjectWithTag(TagSettings.FactoryMetaRoot);
        if (metaRoot == null)
        {
            Log.Fatal("can not find the scene root node");
            return;
        }

        _simulationWorldRoot = metaRoot.GetComponent<SimulationWorldMeta>();
        if (_simulationWorldRoot == null)
        {
            Log.Fatal("can not find the FactoryMeta component on the  root node");
            return;
        }

        foreach (var node in _simulationWorldRoot.Nodes)
        {
            if (node == null) continue;

            BuildZoneAndFacility(node);
        }

        _zones.Sort();
    }

    /// <summary>
    /// Checks run in priority order, so a zone under a locked parent is E_ParentLocked even if its
    /// own data says unlocked. A zone that matches no branch keeps its previous state. The parent
    /// check calls ParentZone.IsUnlocked rather than reading the parent's assigned state, so
    /// parents need not be processed first.
    /// </summary>
    private void UpdateSimulateWorld()
    {
        for (int i = 0; i < _zones.Count; i++)
        {
            var zone = _zones[i];
            if (zone.ParentZone != null && !zone.ParentZone.IsUnlocked())
            {
                zone.SetZoneState(ZoneState.E_ParentLocked);
            }
            else if (zone.IsUnlocked())
            {
                zone.SetZoneState(ZoneState.E_Unlocked);
            }
            else if (zone.IsInBuilding())
            {
                zone.SetZoneState(ZoneState.E_Building);
            }
            else if (zone.IsInPendingRibbonCutting())
            {
                zone.SetZoneState(ZoneState.E_PendingRibbonCutting);
            }
            else if (zone.CanUnlock())
            {
                zone.SetZoneState(ZoneState.E_CanUnlock);
            }
            else if (zone.IsNeedBuildForeshow())
            {
                zone.SetZoneState(ZoneState.E_Locked);
            }
        }
    }

    /// <summary>
    /// Starts the spawn for each owned facility and awaits them all together, so they load
    /// concurrently.
    /// </summary>
    private async UniTask SpawnOwnedFacility()
    {
        var taskList = new List<UniTask>();
        foreach (var kv in _facilitiyDic)
        {
            if (GameSystemLocator.PlayerSystem.HasOwnedFacility(kv.Value.Id))
            {
                taskList.Add(kv.Value.SpawnToSimulateWorld());
            }
        }

        await UniTask.WhenAll(taskList);
    }

    /// <summary>
    /// Every zone is asked to spawn staff; the filtering is left to Zone.SpawnOwnedStaff.
    /// </summary>
    private async UniTask SpawnOwnedStaff()
    {
        var taskList = new List<UniTask>();
        foreach (var zone in _zones)
        {
            taskList.Add(zone.SpawnOwnedStaff());
        }

        await UniTask.WhenAll(taskList);
    }


    /// <summary>
    /// Subscribes to clicks for this world; ChangeMap removes the listener before teardown. The
    /// map's background music is played on a loop.
    /// </summary>
    public void PostBuildSimulateWorld()
    {
        for (int i = 0; i < _zones.Count; i++)
        {
            _zones[i].OnPostBuildSimulateWorld();
        }

        GameEvent.AddEventListener<Vector3>(InputEvent.OnMouseClick, OnMouseClick);
        SetHospitalName(GameSystemLocator.PlayerSystem.HospitalName);
        var mapConfig = ConfigProvider.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        ModuleLocator.Audio.Play(AlkaidEngine.AudioType.Bgm, mapConfig.BgmFile, loop: true);
    }

    /// <summary>
    /// Guides are tried 0.1 seconds after the main view is shown, not in the same frame.
    /// </summary>
    private async UniTaskVoid OpenGameUI()
    {
       
        ModuleLocator.UI.ShowUI<GameMainView>();
        await UniTask.WaitForSeconds(0.1f);
        GameSystemLocator.GuideSystem.TryToStartUnCompletedGuide();
    }


    private void SetupZone()
    {
        foreach (var zone in _zones)
        {
            zone.Setup();
        }
    }

    /// <summary>
    /// Only zones with at least one facility and at least one default function are registered for
    /// dispatch.
    /// </summary>
    private void RegisterZoneToDispatchCenter()
    {
        foreach (var zone in _zones)
        {
            if (zone.HasFacility() && zone.ZoneInstConfig.DefaultFunctions.Count > 0)
            {
                GameSystemLocator.HospitalDispatchSystem.RegisterZone(zone);
            }
        }
    }

    /// <summary>
    /// Walks the meta tree depth-first. A zone goes into _zones and _zoneDic before its children
    /// are built, so the children receive it as parentZone. Other nodes attach to the nearest
    /// enclosing zone. At the top level parentZone is null, so nothing is attached to a zone,
    /// though facilities and staff still enter the global lookups. Dictionary.Add throws on a
    /// repeated zone or facility id.
    /// </summary>
    private void BuildZoneAndFacility(FactoryNode factoryNode, Zone parentZone = null)
    {
        if (factoryNode is ZoneMetaNode zoneNode)
        {
            //Zone
            Zone zone = new Zone();
            zone.Init(zoneNode, parentZone);

            parentZone?.ChildZones.Add(zone);
            _zones.Add(zone);
            _zoneDic.Add(zone.Id, zone);
            foreach (var child in zoneNode.Children)
            {
                if (child == null) continue;

                BuildZoneAndFacility(child, zone);
            }
        }
        else if (factoryNode is FacilityMetaNode facilityNode)
        {
            var facility = FacilityFactory.CreateFacility(parentZone, facilityNode);

            parentZone?.Facilities.Add(facility);
            _facilitiyDic.Add(facility.Id, facility);
        }
        else if (factoryNode is StaffMetaNode staffNode)
        {
            var staff = StaffFactory.CreateStaff(parentZone, staffNode);

            parentZone?.Staff.Add(staff);
            _staffs.Add(staff);
        }
        else if (factoryNode is DTNodeMeta dtNode)
        {
            var node = ServiceNodeFactory.CreateDtNode(dtNode);
            node.Zone = parentZone;
            parentZone?.DTNodes.Add(node);
        }
        else if (factoryNode is USNodeMeta usNode)
        {
            var node = ServiceNodeFactory.CreateUsNode(usNode);
            node.Zone = parentZone;
            parentZone?.USNodes.Add(node);
        }
    }


    #region 设施点击事件

    public Facility GetFacilityById(int id)
    {
        if (_facilitiyDic.TryGetValue(id, out var facility))
        {
            return facility;
        }

        return null;
    }

    #endregion

    #region 病人管理

    public void AddPatient(Patient patient)
    {
        _patients.Add(patient);
    }

    public void RemovePatient(Patient patient)
    {
        _patients.Remove(patient);
    }

    #endregion

    #region 区域

    public Zone GetZoneById(int id)
    {
        _zoneDic.TryGetValue(id, out var zone);
        return zone;
    }

    /// <summary>
    /// Walks _zones for locked zones with the given base id. When includeInBuilding is false, the
    /// first such zone still building ends the search with null; otherwise the first zone that
    /// CanUnlock is returned. Example: with includeInBuilding false and zones [A building, B
    /// unlockable], the result is null, not B.
    /// </summary>
    public Zone FindBuildableZone(int baseID, bool includeInBuilding = true)
    {
        for (int i = 0; i < _zones.Count; i++)
        {
            var zone = _zones[i];
            if (zone.ZoneBaseInfo.Id != baseID || zone.IsUnlocked())
            {
                continue;
            }

            if (zone.IsInBuilding() && !includeInBuilding)
            {
                return null;
            }

            if (zone.CanUnlock())
            {
                return zone;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a random transform from the first spawn-point entry whose subdistrict matches, or
    /// null if none matches.
    /// </summary>
    public Transform GetPatientSpawnPoint(int subdistrictID)
    {
        foreach (var info in _simulationWorldRoot.SpawnPointList)
        {
            if (info.SubdistrictID == subdistrictID)
            {
                return info.SpawnPosList.GetRandomItem();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first locked, unlockable zone with the same parent and zone type as other. other
    /// itself qualifies if it is locked and can unlock.
    /// </summary>
    public Zone GetBuildableZoneInSiblings(Zone other)
    {
        for (int i = 0; i < _zones.Count; i++)
        {
            var zone = _zones[i];
            if (zone.ParentZone == other.ParentZone
                && !zone.IsUnlocked() && zone.CanUnlock()
                && zone.ZoneBaseInfo.ZoneType == other.ZoneBaseInfo.ZoneType)
            {
                zone.IsInBuilding();
                return zone;
            }
        }

        return null;
    }

    #endregion

    #region 循环解锁

    /// <summary>
    /// Counts unlocked zones with this base id that are not building and whose average facility
    /// level is at least level. Example: averages 2, 3 and 4 with level 3 give 2.
    /// </summary>
    public int GetZoneCountByBaseIDAndFacilityAvgLevel(int baseID, int level)
    {
        int count = 0;
        for (int j = 0; j < _zones.Count; j++)
        {
            var zone = _zones[j];
            if (zone.IsUnlocked() && !zone.IsInBuilding() && zone.ZoneBaseInfo.Id == baseID &&
                zone.GetAverageFacilityLevel() >= level)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Collects staff through each zone's Staff list, so staff built outside any zone are left out.
    /// </summary>
    public List<Staff> GetStaffListByRank(RankType rankType)
    {
        var list = new List<Staff>();
        foreach (var zone in _zones)
        {
            foreach (var staff in zone.Staff)
            {
                if (staff.IsRecruited && staff.Rank == rankType)
                {
                    list.Add(staff);
                }
            }
        }

        return list;
    }

    #endregion

    public void AllZoneIgnoreClick()
    {
        foreach (var zone in _zones)
        {
            zone.IgnoreClick();
        }
    }

    private void OnHospitalLevelUp()
    {
        UpdateSimulateWorld();
    }

    /// <summary>
    /// Unknown ids do nothing. Otherwise zone states are recomputed, and if the zone has children,
    /// their scene objects are shown and the pending-build queue is re-sorted by the first child's
    /// zone type.
    /// </summary>
    private void OnZoneComplete(int zoneID)
    {
        var zone = GetZoneById(zoneID);
        if (zone == null)
        {
            return;
        }

        UpdateSimulateWorld();
        if (zone.ChildZones.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < zone.ChildZones.Count; i++)
        {
            zone.ChildZones[i].MetaNodeNode.gameObject.SetActive(true);
        }

        GameSystemLocator.ZonePendingBuildSystem.SortPendingQueue(zone.ChildZones[0].ZoneBaseInfo.ZoneType);
    }

    private void OnCameraMoveInFarLayer(bool isFar)
    {
        for (int i = 0; i < _zones.Count; i++)
        {
            _zones[i].SetHoverHUDActive(isFar);
        }
    }

    /// <summary>
    /// Hooked to the engine's destroy event in Init. WorldCTS stays null until the next build.
    /// </summary>
    private void TearDown()
    {
        WorldCTS?.Cancel();
        WorldCTS?.Dispose();
        WorldCTS = null;
        Log.Info("SimulateDirector TearDown");
    }


    private void LoadSceneProgress(float progress)
    {
        LoadingProgressCallback?.Invoke(progress);
    }

    /// <summary>
    /// Searches unlocked zones with at least one facility. The strict comparison keeps the earliest
    /// zone on ties, so levels [2, 1, 1] pick the second zone. Returns null if no zone qualifies.
    /// </summary>
    public Zone GetLowestLevelZone()
    {
        Zone lowestZone = null;
        int lowestLevel = int.MaxValue;
        for (int i = 0; i < _zones.Count; i++)
        {
            if (_zones[i].ZoneState == ZoneState.E_Unlocked
                && _zones[i].Facilities.Count > 0
                && _zones[i].Level < lowestLevel)
            {
                lowestLevel = _zones[i].Level;
                lowestZone = _zones[i];
            }
        }

        return lowestZone;
    }

    /// <summary>
    /// Searches all of _staffs, including staff built outside any zone, with the same tie rule.
    /// </summary>
    public Staff GetLowestLevelStaff()
    {
        Staff lowestStaff = null;
        int lowestLevel = int.MaxValue;
        for (int i = 0; i < _staffs.Count; i++)
        {
            if (_staffs[i].IsRecruited == true
                && _staffs[i].Level < lowestLevel)
            {
                lowestLevel = _staffs[i].Level;
                lowestStaff = _staffs[i];
            }
        }

        return lowestStaff;
    }

    /// <summary>
    /// Only usable while WorldCTS is set, that is, after a build has begun and before TearDown.
    /// </summary>
    public static CancellationToken CancelToken
    {
        get { return Instance.WorldCTS.Token; }
    }

    SimulationWorldMeta _simulationWorldRoot;
    private List<Zone> _zones = new List<Zone>(50);
    private List<Staff> _staffs = new List<Staff>(50);
    private List<Patient> _patients = new List<Patient>(100);
    TextMeshPro _hospitalName;
    /// <summary>
    /// A fixed two-slot buffer reused by every click raycast.
    /// </summary>
    private RaycastHit[] _raycastHits = new RaycastHit[2];

    private Dictionary<int, Facility> _facilitiyDic = new Dictionary<int, Facility>(100);
    private Dictionary<int, Zone> _zoneDic = new Dictionary<int, Zone>(50);

    /// <summary>
    /// Receives scene-load progress from LoadSceneProgress; it may be null.
    /// </summary>
    public System.Action<float> LoadingProgressCallback;
}
