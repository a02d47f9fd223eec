/*
 * Shows warning bubbles above patients and zones and keeps the records needed to remove them.
 * Patient bubbles are keyed by UID. Zone bubbles are keyed by zone id and reused across warnings,
 * with the latest warning type recorded and AddWarning or RemoveWarning events sent. Descriptors
 * indexed by illness, zone type and (zone, function) have widgets ticked each frame. Adding a
 * warning may start a tutorial guide, and a map change restores every handle and empties all
 * state.
 */
using System.Collections.Generic;
using AlkaidEngine;
using GameConfig;
using UnityEngine;

[Update]
[SystemPriority(120)]
public class WarningMsgSystem : GameSystem
{
    private Canvas _canvas;
    /// <summary>
    /// These flags are assigned only in OnStart, so a guide completed later in the session does not
    /// change them.
    /// </summary>
    private bool _bLackZoneGuideCompleted;
    private bool _bMaxQueueGuideCompleted;
    private bool _bLackFunctionGuideCompleted;
    private bool _bNewDTFunctionGuideCompleted;

    private Dictionary<int, WarningMsgDescriptor> _illnessLockedDescriptorDic = new();

    private Dictionary<ZoneType, WarningMsgDescriptor> _lackZoneDic = new();

    private Dictionary<(int zoneId, ZoneFunctionType FunctionType), WarningMsgDescriptor> _lackFunctionDic = new();

    private Dictionary<int, WarningMsgDescriptor> _zoneMsgDescrptorDic = new();

    /// <summary>
    /// Descriptors listed here have their widgets ticked in OnUpdate; every removal path takes an
    /// entry out of both its keyed dictionary and this list.
    /// </summary>
    private List<WarningMsgDescriptor> _warningMsgDescriptors = new(20);

    private Dictionary<int, SpawnHandle> _hoveredActorBubbleHandleDic = new();
    private Dictionary<int, SpawnHandle> _hoveredZoneBubbleHandleDic = new();
    /// <summary>
    /// Holds the latest warning type for each zone that has a bubble; RemoveMsgByZone clears it
    /// together with the bubble.
    /// </summary>
    private Dictionary<int, WarningType> _zoneWarningRecorder = new ();
    /// <summary>
    /// A reused buffer for zone queries, cleared before each use so no list is allocated per call.
    /// </summary>
    private List<Zone> _queryResult = new List<Zone>(5);

    public override void Init()
    {
        _canvas = GameObject.FindWithTag("WarningMsgCanvas").GetComponent<Canvas>();
            
    }


    public override void OnStart()
    {
        GameEvent.AddEventListener<int>(ZoneEvent.OnZoneRibbonCutting, OnZoneBuildComplete);
        GameEvent.AddEventListener<int, ZoneFunctionType>(ZoneEvent.OnDTValidate, OnDTValidate);
        GameEvent.AddEventListener<Patient>(PatientEvent.OnPatientLeave, OnPatientLeaveHospital);
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
        _bLackZoneGuideCompleted = GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.PharmacyNeeded);
        _bMaxQueueGuideCompleted = GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.SodaStorm);
        _bLackFunctionGuideCompleted = GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.PharmacyBuilt);
        _bNewDTFunctionGuideCompleted = GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.NewDTFunctionGuide);
    }

    void OnWillChangeMap(int mapID)
    {
        for (var i = 0; i < _warningMsgDescriptors.Count; i++)
        {
            _warningMsgDescriptors[i].ResHandle.Restore();
        }

        _warningMsgDescriptors.Clear();
        _illnessLockedDescriptorDic.Clear();
        _lackFunctionDic.Clear();
        _lackZoneDic.Clear();
        _zoneMsgDescrptorDic.Clear();

        foreach (var spawnHandle in _hoveredActorBubbleHandleDic.Values)
        {
            spawnHandle.Restore();
        }

        _hoveredActorBubbleHandleDic.Clear();

        foreach (var spawnHandle in _hoveredZoneBubbleHandleDic.Values)
        {
            spawnHandle.Restore();
        }

        _hoveredZoneBubbleHandleDic.Clear();
        _zoneWarningRecorder.Clear();
    }

    /// <summary>
    /// True while the patient holds a bubble from the patient overload of AddMsg.
    /// </summary>
    public bool HasWarningMsg(int patientID)
    {
        return _hoveredActorBubbleHandleDic.TryGetValue(patientID, out _);
    }

    /// <summary>
    /// Spawns a new bubble at the patient's dialog socket. A patient may hold only one bubble,
    /// since Dictionary.Add throws on a UID already present; HasWarningMsg can check for this
    /// first.
    /// </summary>
    public void AddMsg(Patient patient, WarningType type, Zone zone, ZoneFunctionType zoneFunctionType)
    {
        TryToStartGuide(type, zone, patient);
        var resHandle = ModuleLocator.GameObjectPool.SpawnSync("UP_HoverTextBubbleWidget", null);
        _hoveredActorBubbleHandleDic.Add(patient.UID,resHandle);
        var t = resHandle.GameObj.transform;
        t.position = patient.DialogSocket.position;
        // Uses a fixed tilt and a 0.01 scale, the same values the zone overload uses.
        t.rotation = Quaternion.Euler(50f, 180f, 0f);
        t.localScale = Vector3.one * 0.01f;

        var widget = resHandle.GameObj.GetComponent<HoverBubbleWidget>();
        string icon;
        // LackFunction shows the missing function's icon from the config table; every other type
        // uses the zone's own bubble icon.
        if (type == WarningType.LackFunction)
        {
            icon = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(zoneFunctionType).Icon;
        }
        else
        {
            icon = zone.ZoneBaseInfo.BubbleIcon;
        }

        widget.SetWarningBubbleContent(resHandle, patient.DialogSocket, icon);
    }

    /// <summary>
    /// Zone overload: keeps one bubble per zone id, reuses it if present, repositions it at the
    /// zone's warning socket and sets the icon for the new type.
    /// </summary>
    public void AddMsg(WarningType type, Zone zone, object warningData)
    {
        TryToStartGuide(type, zone);

        if (!_hoveredZoneBubbleHandleDic.TryGetValue(zone.Id, out var resHandle))
        {
            resHandle = ModuleLocator.GameObjectPool.SpawnSync("UP_HoverWarningMsgWidget", null);
        }

        var t = resHandle.GameObj.transform;
        t.position = zone.MetaNodeNode.WarningUISocket.position;
        t.rotation = Quaternion.Euler(50f, 180f, 0f);
        t.localScale = Vector3.one * 0.01f;

        var widget = resHandle.GameObj.GetOrAddComponent<HoverBubbleWidget>();

        string icon = string.Empty;
        // Only these three types set an icon.
        switch (type)
        {
            case WarningType.LackFacility:
                icon = "T_Btn_Facility_New";
                break;
            case WarningType.LackStaff:
                icon = "T_Btn_Staff_New";
                break;
            case WarningType.QueueMaxLimit:
                icon = "T_Icon_LongQueue";
                break;
        }

        // The latest type overwrites any earlier one for this zone; GetWarningTypeByZoneID reads
        // it back.
        _zoneWarningRecorder[zone.Id] = type;
        GameEvent.Send<int, WarningType>(ZoneEvent.AddWarning, zone.Id, type);
        widget.SetWarningBubbleContent(resHandle, zone.MetaNodeNode.WarningUISocket, icon);
        // TryAdd leaves an existing entry in place, so a reused handle is not added twice.
        _hoveredZoneBubbleHandleDic.TryAdd(zone.Id, resHandle);
    }

    public WarningType GetWarningTypeByZoneID(int zoneID)
    {
        if (_zoneWarningRecorder.TryGetValue(zoneID, out var watchingType))
        {
            return watchingType;
        }
        return WarningType.None;
    }

    /// <summary>
    /// Picks one guide hint for a zone, and only on maps with id 1 or lower.
    /// </summary>
    void TryToShowGuideUI(Zone zone)
    {
        if(GameSystemLocator.PlayerSystem.CurMapID > 1)
        {
            return;
        }
        
        int stuffCount = zone.GetRecruitedStaffCount();
        // Once recruited staff reach the zone's staff count, a buildable zone with the same base
        // id, if one exists, gets the build hint instead.
        if (stuffCount >= zone.Staff.Count)
        {
            Zone buildableZone = GameBase.Singleton<SimulateDirector>.Instance.FindBuildableZone(zone.BaseID);
            if (buildableZone != null)
            {
                buildableZone.TryToShowGuideHUD(ZoneGuideType.E_Build);
                return;
            }
        }

        _queryResult.Clear();
        GameSystemLocator.HospitalDispatchSystem.GetZonesByFunctionAndState(zone.ZoneBaseInfo.ZoneType, ZoneState.E_Unlocked, in _queryResult);
        // An upgrade hint needs at least two unlocked zones of this type to compare.
        if(_queryResult.Count <= 1)
        {
            return;
        }
        
        //检查等级是否都相同的字段
        bool levelsDiffer = false;
        int referLevel = _queryResult[0].Level;
        // The flag becomes true when the levels differ. The upgrade hint is shown only when the
        // unlocked zones are at mixed levels.
        for (int i = 1; i < _queryResult.Count; i++)
        {
            if (referLevel != _queryResult[i].Level)
            {
                levelsDiffer = true;
                break;
            }
        }

        if (!levelsDiffer)
        {
            return;
        }

        // Picks the first zone with the lowest level: levels 2, 1, 1 select the zone at index 1.
        int minLevel = int.MaxValue;
        Zone targetZone = null;
        for (int i = 0; i < _queryResult.Count; i++)
        {
            if(minLevel > _queryResult[i].Level)
            {
                minLevel = _queryResult[i].Level;
                targetZone = _queryResult[i];
            }
        }
        targetZone.TryToShowGuideHUD(ZoneGuideType.E_Upgrade);
    }

    /// <summary>
    /// The data layout depends on type. IllnessLocked takes a Patient, keyed by its IllnessID.
    /// LackFunction takes a Patient and then a ZoneFunctionTypeConfig, keyed by the patient's
    /// current zone id and the config id. LackZone takes a Zone, keyed by its ZoneType.
    /// QueueMaxLimit takes a Zone and removes its zone bubble. Other types do nothing, and a
    /// missing entry is ignored.
    /// </summary>
    public void RemoveMsg(WarningType type, params object[] data)
    {
        switch (type)
        {
            case WarningType.IllnessLocked:
            {
                var patient = data[0] as Patient;
                if (_illnessLockedDescriptorDic.TryGetValue(patient.IllnessID, out var value))
                {
                    _illnessLockedDescriptorDic.Remove(patient.IllnessID);
                    value.ResHandle.Restore();
                    _warningMsgDescriptors.Remove(value);
                }
            }
                break;

            case WarningType.LackFunction:
            {
                var patient = data[0] as Patient;
                var zoneFunctionType = data[1] as ZoneFunctionTypeConfig;
                if (_lackFunctionDic.TryGetValue((patient.CurrentZone.Id, zoneFunctionType.Id), out var value))
                {
                    _lackFunctionDic.Remove((patient.CurrentZone.Id, zoneFunctionType.Id));
                    value.ResHandle.Restore();
                    _warningMsgDescriptors.Remove(value);
                }
            }
                break;

            case WarningType.LackZone:
                var lackZone = data[0] as Zone;
                if (_lackZoneDic.TryGetValue(lackZone.ZoneBaseInfo.ZoneType, out var descriptor))
                {
                    _lackZoneDic.Remove(lackZone.ZoneBaseInfo.ZoneType);
                    descriptor.ResHandle.Restore();
                    _warningMsgDescriptors.Remove(descriptor);
                }
                break;
            case WarningType.QueueMaxLimit:
                var zone = data[0] as Zone;
                RemoveMsgByZone(zone);
                break;
        }
    }

    /// <summary>
    /// Removing the bubble also drops the recorded type and sends RemoveWarning; zones without a
    /// bubble send no event.
    /// </summary>
    public void RemoveMsgByZone(Zone zone)
    {
        if (_hoveredZoneBubbleHandleDic.TryGetValue(zone.Id, out var resHandle))
        {
            resHandle.Restore();
            _hoveredZoneBubbleHandleDic.Remove(zone.Id);
            _zoneWarningRecorder.Remove(zone.Id);
            GameEvent.Send<int>(ZoneEvent.RemoveWarning, zone.Id);
        }
    }
    
    public void RemoveMsgByPatient(Patient patient)
    {
        if (_hoveredActorBubbleHandleDic.TryGetValue(patient.UID, out var resHandle))
        {
            resHandle.Restore();
            _hoveredActorBubbleHandleDic.Remove(patient.UID);
        }
    }

    public override void OnUpdate()
    {
        // Only descriptor widgets are ticked here; the hover bubbles in the two handle
        // dictionaries get no per-frame call from this system.
        for (var i = 0; i < _warningMsgDescriptors.Count; i++)
        {
            _warningMsgDescriptors[i].Widget.OnUpdate();
        }
    }

    /// <summary>
    /// On ribbon cutting, the lack-zone warning for the built zone's type is cleared; unknown zone
    /// ids are ignored.
    /// </summary>
    private void OnZoneBuildComplete(int zoneID)
    {
        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(zoneID);
        if (zone == null)
        {
            return;
        }

        if (_lackZoneDic.TryGetValue(zone.ZoneBaseInfo.ZoneType, out var descriptor))
        {
            _lackZoneDic.Remove(zone.ZoneBaseInfo.ZoneType);
            descriptor.ResHandle.Restore();
            _warningMsgDescriptors.Remove(descriptor);
        }
    }

    /// <summary>
    /// Clears the lack-function descriptor for the validated (zone, function) pair, if one exists.
    /// </summary>
    private void OnDTValidate(int zoneid, ZoneFunctionType funcType)
    {
        if (_lackFunctionDic.TryGetValue((zoneid, funcType), out var descriptor))
        {
            _lackFunctionDic.Remove((zoneid, funcType));
            descriptor.ResHandle.Restore();
            _warningMsgDescriptors.Remove(descriptor);
        }
    }

    /// <summary>
    /// data[0] must be the Zone for LackZone and QueueMaxLimit; the patient overload passes the
    /// zone and then the patient.
    /// </summary>
    private void TryToStartGuide(WarningType Type, params object[] data)
    {
        switch (Type)
        {
            case WarningType.LackZone:
                var zone = data[0] as Zone;
                // Only this zone id drives the lack-zone guides, and its state picks which one:
                // pending ribbon cutting, unlocked, or anything else.
                if (zone.Id == 301101)
                {
                    if (zone.ZoneState == ZoneState.E_PendingRibbonCutting)
                    {
                        GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.RoomRibbonCutting);   
                    }
                    else if(zone.ZoneState == ZoneState.E_Unlocked)
                    {
                        GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.PharmacyBuilt);
                    }
                    else
                    {
                        GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.PharmacyNeeded);
                    }
                }
                break;
            case WarningType.LackFunction:
                // The guide starts only if both the cached flag and a live check show it
                // incomplete.
                if (!_bLackFunctionGuideCompleted && !GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.PharmacyBuilt))
                {
                    GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.PharmacyBuilt);
                }
                break;
            case WarningType.QueueMaxLimit:
                // Because the flag is cached, OnQueueMaxLimit is sent with the zone id for the
                // whole session if the guide was incomplete at start.
                if (!_bMaxQueueGuideCompleted)
                {
                    zone = data[0] as Zone;
                    GameEvent.Send<int>(HospitalEvent.OnQueueMaxLimit, zone.Id);
                }
                break;
        }
    }

    private void OnPatientLeaveHospital(Patient patient)
    {
        if (_hoveredActorBubbleHandleDic.TryGetValue(patient.UID, out var resHandle))
        {
            resHandle.Restore();
            _hoveredActorBubbleHandleDic.Remove(patient.UID);
        }
    }

}
