/*
 * Holds one player's progress as a protobuf object and keeps it on disk and in the cloud. Init
 * reads a file under the persistent data path, or starts empty, and sets MapID to the highest key
 * in LevelDatas. If that yields 0 it builds the first map and leaves the starting items to
 * OnStart, which then saves. After that the file is rewritten on pause, on quit while in game,
 * every 300 seconds if marked dirty, and on request. Once StartupSaveTask runs, the data is also
 * sent as JSON every 300 seconds with a counter kept in PlayerPrefs, and LoadFromJson can replace
 * it from remote JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Cysharp.Threading.Tasks;
using Harerush.SDK;
using AlkaidEngine;
using Utility = AlkaidEngine.Utility;
using AlkaidEngine.Utility;
using GameBase;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// The ProtoMember numbers identify each field on the wire, so renumbering one makes saved files
/// load it into the wrong member or drop it.
/// </summary>
[ProtoContract]
public class PlayerSaveData : IExtensible
{
    /// <summary>
    /// protobuf-net keeps fields it does not recognise here, so they are written back out on the
    /// next save.
    /// </summary>
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoMember(2), DefaultValue("")]
    public string Name { get; set; } = "";

    /// <summary>
    /// Keyed by an ItemID cast to int, with the held amount as the value. Name only sets the
    /// field's schema name.
    /// </summary>
    [ProtoMember(4, Name = "Package")]
    [ProtoMap]
    public Dictionary<int, long> Packages { get; } = new Dictionary<int, long>();

    [ProtoMember(5)]
    public List<IllnessData> IllnessDatas { get; } = new List<IllnessData>();

    [ProtoMember(6)]
    [ProtoMap]
    public Dictionary<int, LevelData> LevelDatas { get; } = new Dictionary<int, LevelData>();

    [ProtoMember(8)]
    [ProtoMap]
    public Dictionary<int, CycleEventData> CycleEvents { get; } = new Dictionary<int, CycleEventData>();

    [ProtoMember(9)]
    [ProtoMap]
    public Dictionary<int, long> AutoRegenTimeStamps { get; } = new Dictionary<int, long>();

    /// <summary>
    /// Packed encoding writes all the module IDs as one length-prefixed block.
    /// </summary>
    [ProtoMember(10, IsPacked = true)]
    public List<int> CompletedGuideModules { get; } = new List<int>();

    [ProtoMember(13)]
    [ProtoMap]
    public Dictionary<int, int> SkillDatas { get; } = new Dictionary<int, int>();
    
    [ProtoMember(14)]
    [ProtoMap]
    public Dictionary<int, long> SkillResearchTasks { get; } = new Dictionary<int, long>();
    
    [ProtoMember(15)]
    [ProtoMap]
    public Dictionary<long, SkillTrainingData> SkillTrainingTasks { get; } = new Dictionary<long, SkillTrainingData>();
    
    [ProtoMember(1)] public int MapID { get; set; }

    [ProtoMember(3)] public int RDLevel { get; set; }

    [ProtoMember(7)] public long LastedRPClaimTime { get; set; }

    [ProtoMember(11)] public bool WachedAD { get; set; }

    [ProtoMember(12)] public StaffRecruitmentData RecruitmentData { get; set; }

    /// <summary>
    /// Each bit is one flag, read and changed through CheckEventMask, SetEventMask and
    /// ClearEventMask.
    /// </summary>
    [ProtoMember(16)] public long EventMask { get; set; } //事件Flags

    [ProtoMember(17)] public int TotalOfflineTime { get; set; }
    
    [ProtoMember(18)] public long GameLastSaveTime{get;set;}


    /// <summary>
    /// CreateMap(1) runs while RecruitmentData may still be null. That is harmless because
    /// CreateMap only touches RecruitmentData for maps other than 1.
    /// </summary>
    public void BuildSaveData()
    {
        MapID = 1;
        CreateMap(MapID);
        
        RecruitmentData = new StaffRecruitmentData();
    }

    /// <summary>
    /// Run this once per data object. The package entries use TryAdd and keep any existing count,
    /// but IllnessDatas is appended to, so a second call adds a second entry for every illness.
    /// </summary>
    public void FillInitSaveData()
    {
        Log.Warning("init player save data for a new player");
        
        Packages.TryAdd((int)ItemID.Diamond, 0);
        Packages.TryAdd((int)ItemID.Soda, GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.SodaInitCount);
        Packages.TryAdd(800, 30);
        LastedRPClaimTime = TimeUtil.GetCurrentTimestampInSeconds();
        RDLevel = 1;

        var illnessDatas = GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessTable.DataList;
        for (var i = 0; i < illnessDatas.Count; i++)
        {
            var illnessConfig = illnessDatas[i];
            // One entry per row of the illness table. Only the row whose Id equals
            // GameSettings.DefaultWatchedIllnessID starts with bWatched set.
            IllnessDatas.Add(new IllnessData()
            {
                Id = illnessConfig.Id, bWatched = illnessConfig.Id == GameSettings.DefaultWatchedIllnessID
            });
        }
    }

    /// <summary>
    /// If the zone is already unlocked, this returns early with a warning and sends no event. A new
    /// zone starts at Level 1 with the one function from its base config, and the event is sent
    /// only after the zone is in levelData.Zones.
    /// </summary>
    public void UnlockZone(LevelData levelData, int zoneInstID)
    {
        if (levelData.Zones.TryGetValue(zoneInstID, out ZoneData existData))
        {
            Log.Warning("zone {0} has been unlocked", zoneInstID);
            return;
        }

        var zoneData = new ZoneData();
        zoneData.Level = 1;
        // Two lookups: the instance config supplies BaseID, and BaseID selects the base config
        // that holds the Function.
        var zoneInstInfo = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneInstConfigTable.Get(zoneInstID);
        var zoneBaseInfo =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.Get(zoneInstInfo.BaseID);
        zoneData.Functions.Add((int)zoneBaseInfo.Function);
        
        levelData.Zones.Add(zoneInstID, zoneData);
        GameEvent.Send(ZoneEvent.OnZoneRibbonCutting, zoneInstID);
    }

    /// <summary>
    /// MapID becomes the largest key in LevelDatas, so the newest map created wins. For example,
    /// keys {1, 3, 2} give 3. No entries, or only keys of 0 or below, give 0, which Init treats as
    /// a new player.
    /// </summary>
    public int RefreshCurMapID()
    {
        if (LevelDatas.Count == 0)
        {
            MapID = 0;
            return MapID;
        }

        var maxMapID = 0;
        foreach (var item in LevelDatas)
        {
            if (item.Key > maxMapID)
            {
                maxMapID = item.Key;
            }
        }

        MapID = maxMapID;
        return MapID;
    }

    /// <summary>
    /// Does nothing if the map has no config row or already has LevelData, so a second call cannot
    /// reset a map's progress.
    /// </summary>
    public void CreateMap(int mapID)
    {
        var mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(mapID);
        if (mapConfig == null)
        {
            Log.Warning("map config is null, mapID = {0}", mapID);
            return;
        }

        if (LevelDatas.TryGetValue(mapID, out LevelData existData))
        {
            Log.Error("map {0} has been created", mapID);
            return;
        }

        var newLevelData = new LevelData();
        newLevelData.MapID = mapID;
        newLevelData.MissionData = new MissionModuleData();
        newLevelData.HospitalLevel = 1;
        LevelDatas.Add(mapID, newLevelData);

        // TryAdd means Gold is granted only when the player has no Gold entry yet. For example, a
        // balance of 500 stays 500 on a later map whose config says 1000.
        Packages.TryAdd((int)ItemID.Gold, mapConfig.Gold);

        newLevelData.NeighborhoodUnlockLevel = 1;
        // MainMissionLineInitIDs needs at least four entries: indices 0–2 start the three mission
        // lines and index 3 starts the level line.
        newLevelData.MissionData.MissionLine1ID = mapConfig.MainMissionLineInitIDs[0];
        newLevelData.MissionData.MissionLine2ID = mapConfig.MainMissionLineInitIDs[1];
        newLevelData.MissionData.MissionLine3ID = mapConfig.MainMissionLineInitIDs[2];
        newLevelData.MissionData.LevelMissionLine = mapConfig.MainMissionLineInitIDs[3];
        
        // Only missions of type Main whose MapID matches get a MissionState, and each starts
        // unclaimed.
        var missionList = GameBase.Singleton<ConfigProvider>.Instance.Tables.MissionTable.DataList;
        for (var i = 0; i < missionList.Count; i++)
        {
            var missionConfig = missionList[i];
            if (missionConfig.MapID != mapID)
            {
                continue;
            }

            if (missionConfig.Type == GameConfig.MissionType.Main)
            {
                MissionState missionData = new MissionState();
                missionData.Id = missionConfig.Id;
                missionData.Claimed = false;
                newLevelData.MissionData.MainMissions.Add(missionData);
            }
        }

        // On any map but 1, the recruitment candidate lists are emptied, so RecruitmentData must
        // already exist by then.
        if (mapID != 1)
        {
            RecruitmentData.StaffCandidatesLists.Clear();
        }

        // Each illness's claim and cure counters restart at 0 on every new map, while its bWatched
        // flag is kept.
        foreach (var item in IllnessDatas)
        {
            item.ClaimRecord = 0;
            item.CuredCount = 0;
        }
        
        BIReporter.OnEvent_enter_stage(mapID, true);
        UserPropertiesReporter.ReportMissionID(mapID);
    }
}

public class SaveDataSystem : GameSystem
{
    private const string _saveDataFileName = "playerData.save";

    private string _filePath;
    private PlayerSaveData _curData;
    /// <summary>
    /// Set by Init when no map was found, so that OnStart fills the starting items and saves once,
    /// then clears it.
    /// </summary>
    private bool _bNeedFillInitData = false;
    /// <summary>
    /// Raised by SetDataDirty and lowered only after a successful serialize; AutoSaveTask saves
    /// only while it is set.
    /// </summary>
    private bool _dataDirty = false;

    public PlayerSaveData CurData => _curData;

    public override void Init()
    {
        _filePath = Utility.Path.GetRegularPath(
            System.IO.Path.Combine(Application.persistentDataPath, _saveDataFileName));
        Load();
        // Load leaves _curData non-null even when it fails. So a missing or unreadable file both
        // reach MapID 0 here and start a new player, whose data replaces that file at the next
        // save.
        _curData.RefreshCurMapID();
        if (_curData.MapID == 0)
        {
            _curData.BuildSaveData();
            _bNeedFillInitData = true;
        }

        MonoEventDriver.AddOnApplicationPauseListener(OnApplicationPause);
        MonoEventDriver.AddOnApplicationQuitListener(OnApplicationQuit);
    }
    
    public override void OnStart()
    {
        if (_bNeedFillInitData)
        {
            _curData.FillInitSaveData();
            Save();

            _bNeedFillInitData = false;
            
            // BuildSaveData already set MapID to 1. Recomputing keeps MapID matching LevelDatas if
            // map 1 had no config and was not created.
            _curData.RefreshCurMapID();
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when the app goes into pause, not when it resumes.
        if (pauseStatus)
            Save();
    }

    private void OnApplicationQuit()
    {
        // Quitting outside the InGame world state writes nothing, so changes since the last save
        // are not written to the file.
        if (GameBase.Singleton<SimulateDirector>.Instance.WorldState == SimulateWorldState.InGame)
            Save();
    }

    /// <summary>
    /// A missing file gives a fresh object marked dirty and returns true. A read or parse exception
    /// gives a fresh object that is not marked dirty and returns false.
    /// </summary>
    public bool Load()
    {
        try
        {
            if (!File.Exists(_filePath))
            {
                _curData = new PlayerSaveData();
                SetDataDirty();
                return true;
            }

            using (var file = new FileStream(_filePath, FileMode.Open, FileAccess.Read))
            {
                _curData = Serializer.Deserialize<PlayerSaveData>(file);

                return true;
            }
        }
        catch (Exception e)
        {
            _curData = new PlayerSaveData();
            Log.Warning("Load settings failure with exception '{0}'.", e);
            return false;
        }
    }
    
    /// <summary>
    /// Replaces local data with cloud data and overwrites the local file at once. An empty string
    /// starts a fresh player and runs BuildSaveData, so the first map is created here.
    /// </summary>
    public bool LoadFromJson(string json)
    {
        try
        {
            if(!string.IsNullOrEmpty(json))
            {
                _curData = Json.ToObject<PlayerSaveData>(json);
            }
            else 
            {
                Log.Warning("来自远端的存档数据为空, 初始化为新存档");
                _curData = new PlayerSaveData();
                _curData.BuildSaveData();
                _curData.FillInitSaveData();
            }
            // SaveImmediately writes the new data over the local file before listeners hear
            // OnSaveDataReload. Save catches its own errors, so a failed write still returns true
            // here.
            SaveImmediately();
            GameEvent.Send(AppEvent.OnSaveDataReload);
            return true;
        }
        catch (Exception e)
        {
            // After a failure, _curData is an empty object with MapID 0 and no LevelDatas, and the
            // file on disk is not rewritten.
            _curData = new PlayerSaveData();
            Log.Warning("Load settings failure with exception '{0}'.", e);
            return false;
        }
    }
    
    /// <summary>
    /// Only raises the flag; the file is written at the next AutoSaveTask check or at any other
    /// Save.
    /// </summary>
    public void SetDataDirty()
    {
        _dataDirty = true;
    }

    public void SaveImmediately()
    {
        Save();
    }

    /// <summary>
    /// Starts two endless loops without awaiting them; calling this again starts another pair.
    /// </summary>
    public void StartupSaveTask()
    {
        AutoSaveTask().Forget();
        UpToServerTask().Forget();
    }

    /// <summary>
    /// If LevelDatas has no entry for MapID, the indexer throws, the catch logs it and returns
    /// false, and the file is left untouched. FileMode.Create truncates an existing file before
    /// protobuf writes the whole object.
    /// </summary>
    private bool Save()
    {
        try
        {
            _curData.LevelDatas[_curData.MapID].LastSaveTime = TimeUtil.GetCurrentTimesStampInMinutes();
            _curData.GameLastSaveTime = TimeUtil.GetCurrentTimesStampInMinutes();
            using (var file = new FileStream(_filePath, FileMode.Create, FileAccess.Write))
            {
                Serializer.Serialize(file, _curData);
                _dataDirty = false;
            }
        }
        catch (Exception e)
        {
            Log.Warning("Save game data failure with exception '{0}'.", e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 检察事件是否触发
    /// </summary>
    public bool CheckEventMask(long mask)
    {
        // True only when every bit in mask is set. With EventMask 0b0101, mask 0b0100 gives true
        // and mask 0b0110 gives false; a mask of 0 is always true.
        return (_curData.EventMask & mask) == mask;
    }

    /// <summary>
    /// 设置事件触发
    /// </summary>
    public void SetEventMask(long mask)
    {
        // None of the three mask methods marks the data dirty, so a change is written only by a
        // later save.
        _curData.EventMask |= mask;
    }

    public void ClearEventMask(long mask)
    {
        _curData.EventMask &= ~mask;
    }

    #region 云端存档数据的上传和下载

    /// <summary>
    /// Writes locally first, then uploads the in-memory data as JSON.
    /// </summary>
    public void SaveAndUploadDataImmediately()
    {
        SaveImmediately();
        UploadGameData();
    }

    /// <summary>
    /// Uploads a freshly initialised player built apart from _curData, so neither the local object
    /// nor the file changes. The version sent is the stored one plus 1, and on success the stored
    /// version is set to 0 and the app quits.
    /// </summary>
    public void UploadAEmptyGameData() {
        PlayerSaveData data = new PlayerSaveData();
        data.FillInitSaveData();
        data.BuildSaveData();
        string json = Json.ToJson(data);
        int localDataVersion = PlayerPrefs.GetInt("GameDataVersion", 0);
        localDataVersion += 1;
        SDKProvider.Instance.UploadGameData(json, GameSystemLocator.PlayerSystem.UserID,
                localDataVersion.ToString(), (result) =>
                {
                    if (result.IsSuccess)
                    {   
                        PlayerPrefs.SetInt("GameDataVersion", 0);
                        Application.Quit();
                    }  
                });
    }
    

    /// <summary>
    /// Checks every 300 seconds. Save's result is ignored, but a failed save leaves _dataDirty set,
    /// so the next check tries again.
    /// </summary>
    private async UniTaskVoid AutoSaveTask()
    {
        while (true)
        {
            await UniTask.WaitForSeconds(5 * 60);
            if (_dataDirty)
            {
                Log.Info("存在脏数据，触发自动存档");
                Save();
            }
        }
    }

    /// <summary>
    /// 上传存档到远端
    /// </summary>
    private async UniTaskVoid UpToServerTask()
    {
        while (true)
        {
            await UniTask.WaitForSeconds(300);
            UploadGameData();
        }
    }
    
    
    /// <summary>
    /// The counter is raised and stored before the upload result is known, so even a failed upload
    /// uses up a number. For example, a stored 7 sends "8" and stores 8.
    /// </summary>
    private void UploadGameData()
    {
        string json = Json.ToJson(_curData);
        int localDataVersion = PlayerPrefs.GetInt("GameDataVersion", 0);
        localDataVersion += 1;
        PlayerPrefs.SetInt("GameDataVersion", localDataVersion);
        SDKProvider.Instance.UploadGameData(json, GameSystemLocator.PlayerSystem.UserID,
            localDataVersion.ToString(), OnUploadGameDataResult);
    }
    /// <summary>
    /// Only logs the outcome; nothing is retried or rolled back here.
    /// </summary>
    private void OnUploadGameDataResult(GameDataManager.UploadGameDataResult result)
    {
        if (result.IsSuccess)
        {
            Log.Info("上传游戏数据成功");
        }
        else
        {
            Log.Error("上传游戏数据失败" + result.ErrMsg);
        }
    }
    #endregion
}
