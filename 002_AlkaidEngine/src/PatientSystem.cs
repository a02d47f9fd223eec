/*
 * Handles patient presentation and cure bookkeeping. It pools patient GameObjects per illness ID,
 * runs tip widgets that follow patients, and records cures and pending rewards in the current
 * level data. The first arriving patient of an unwatched illness gets a new-illness widget; later
 * ones queue and take over that widget when the followed patient leaves, and the widget is
 * released once none remain or the illness is watched. A separate selection widget follows a
 * clicked patient. All live widgets are repositioned each frame, and a map change clears every
 * widget and destroys the cached objects.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using GameConfig;
using GameBase;
using AlkaidEngine;
using System.Collections.Generic;
using System.Threading;

[Update] // 每帧调用
public class PatientSystem : GameSystem
{
    /// <summary>
    /// Inactive patient objects keyed by illness ID. RestorePatientGameObject fills it,
    /// SpawnPatientGameObject drains it, and a map change destroys its contents.
    /// </summary>
    Dictionary<int, List<GameObject>> _patientGameObjectCache = new Dictionary<int, List<GameObject>>();
    /// <summary>
    /// Patients whose illness already has a widget, queued in arrival order to take that widget
    /// over.
    /// </summary>
    Dictionary<int, List<Patient>> _pendingTipsPatients = new Dictionary<int, List<Patient>>();
    /// <summary>
    /// Holds at most one new-illness widget per illness ID.
    /// </summary>
    Dictionary<int, IllnessFollowObjectWidget> _illnessWidgets = new Dictionary<int, IllnessFollowObjectWidget>();
    /// <summary>
    /// Patients an illness widget currently follows; SelectAPatient ignores them so they don't get
    /// a second widget.
    /// </summary>
    HashSet<Patient> _followedWidgetPatientSet = new HashSet<Patient>();
    /// <summary>
    /// Every live widget, including the selection widget, updated each frame.
    /// </summary>
    List<IllnessFollowObjectWidget> _allWidgets = new List<IllnessFollowObjectWidget>();
    // 提示UI的根画布
    Canvas _canvas;

    Patient _curSelected;
    IllnessFollowObjectWidget _curSelectedWidget;
    // 当前激活的小猪储蓄罐阈值
    int _piggyBankActiveThreshold;

    public override void Init()
    {
        _canvas = GameObject.FindWithTag("WarningMsgCanvas").GetComponent<Canvas>();
        GameEvent.AddEventListener<Patient>(PatientEvent.OnPatientLeave, OnPatientLeave);
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
        GameEvent.AddEventListener(AppEvent.GameWorldReady, OnGameWorldReady);

        // 当怪物被治愈时
        GameEvent.AddEventListener<Patient>(PatientEvent.OnPatientCure, OnPatientCured);
        // Both overloads listen on the same event. A cure sent with a patient counts one; one sent
        // with (id, count) adds count.
        GameEvent.AddEventListener<int, int>(PatientEvent.OnPatientCure, OnPatientCured);
    }

    public override void OnUpdate()
    {
        for (int i = 0; i < _allWidgets.Count; i++)
        {
            _allWidgets[i].OnUpdate();
        }
    }

    // 逻辑层方法：封装资源创建服务，负责和底层（美术的预制体，数量等等）交互
    public async UniTask<GameObject> SpawnPatientGameObject(Patient patient, Vector3 position, Quaternion rotation, CancellationToken clt)
    {
        // Reuses the first cached object for this illness and removes it from the front of the
        // list. The async load runs only on a miss.
        if (_patientGameObjectCache.TryGetValue(patient.IllnessID, out var container) && container.Count > 0)
        {
            var patientObject = container[0];
            patientObject.transform.position = position;
            patientObject.transform.rotation = rotation;
            patientObject.SetActive(true);
            container.RemoveAt(0);
            return patientObject;
        }
        // 缓存中没有可复用的实例时，异步加载预制体
        return await ModuleLocator.Resource.LoadGameObjectAsync(patient.AppearanceConfig.Model, position, rotation, clt: clt);
    }

    /// <summary>
    /// The root object is deactivated and kept under its illness ID for reuse rather than
    /// destroyed.
    /// </summary>
    public void RestorePatientGameObject(Patient patient)
    {
        if (!_patientGameObjectCache.TryGetValue(patient.IllnessID, out var container))
        {
            container = new List<GameObject>();
            _patientGameObjectCache[patient.IllnessID] = container;
        }
        patient.RootTransform.gameObject.SetActive(false);
        container.Add(patient.RootTransform.gameObject);
    }

    //================================================================================//

    public System.Collections.Generic.Dictionary<int, int> GetCuredRecords()
    {
        return GameSystemLocator.PlayerSystem.CurLevelData.CuredRecords;
    }

    public int GetPendingClaimReward()
    {
        return GameSystemLocator.PlayerSystem.CurLevelData.CuredRewards;
    }

    /// <summary>
    /// The reward currency comes from the map config. The amount is reported before zeroing, and
    /// the records are cleared so the piggy bank starts again from empty.
    /// </summary>
    public void ClaimCuredReward()
    {
        LevelData levelData = GameSystemLocator.PlayerSystem.CurLevelData;
        ProceduralAnimation.AddCurrency(GameSystemLocator.PlayerSystem.MapConfig.CuredReward, levelData.CuredRewards, SimulateDirector.CancelToken).Forget();
        levelData.CuredRecords.Clear();
        BIReporter.OnEvent_silver_claim(levelData.CuredRewards);
        levelData.CuredRewards = 0;
        GameEvent.Send(HospitalEvent.PiggyBankClear);
    }

    public IllnessFollowObjectWidget GetIllnessFollowObjectWidgetByID(int illnessID)
    {
        if (_illnessWidgets.TryGetValue(illnessID, out var widget))
        {
            return widget;
        }
        return null;
    }

    public void OnPatientArrive(Patient patient)
    {
        // 若该类型已经看过，不需要展示UI提示
        if (patient.Illness.bWatched)
        {
            return;
        }
        // 视角控制器相关
        if (_illnessWidgets.TryGetValue(patient.IllnessID, out var widget))
        {
            // 相同信息的患者，进入等待队列，不更改跟随
            if (!_pendingTipsPatients.TryGetValue(patient.IllnessID, out var list))
            {
                list = new List<Patient>();
                _pendingTipsPatients.Add(patient.IllnessID, list);
            }
            list.Add(patient);
            return;
        }
        // 若该类型没见过，创建UI提示
        var newWidget = CreateWidget(patient, true);
        _illnessWidgets.Add(patient.IllnessID, newWidget);
        _allWidgets.Add(newWidget);
        _followedWidgetPatientSet.Add(patient);

        // The guide check runs only for the patient that creates the widget, that is, the first
        // unwatched arrival of an illness.
        TryToStartGuide(patient);
    }

    public void OnPatientLeave(Patient patient)
    {
        // Deselect runs before the watched check, so a selected patient always loses its selection
        // widget on leaving.
        if (_curSelected == patient)
        {
            Deselect();
        }
        if (patient.Illness.bWatched)
        {
            return;
        }
        // 若该病症患者不跟随提示，不进行任何视角控制工作
        if (!_followedWidgetPatientSet.Contains(patient))
        {
            // A patient that isn't followed may still be queued. It is removed from the queue so
            // it can't inherit the widget after leaving.
            if (_pendingTipsPatients.TryGetValue(patient.Illness.ID, out var list))
            {
                list.Remove(patient);
            }
            return;
        }
        _followedWidgetPatientSet.Remove(patient);

        if (!_illnessWidgets.TryGetValue(patient.Illness.ID, out var widget))
        {
            return;
        }
        // 若存在待提示患者，替换UI追随对象
        if (_pendingTipsPatients.TryGetValue(patient.IllnessID, out var pendingList) && pendingList.Count > 0)
        {
            // The earliest queued patient takes over the widget and becomes followed. If A is
            // followed with B and C queued and A leaves, B is followed and C stays queued.
            var pendingPatient = pendingList[0];
            widget.ChangeFollowTarget(pendingPatient);
            _followedWidgetPatientSet.Add(pendingPatient);
            pendingList.RemoveAt(0);
            return;
        }
        // 对应病症患者已经全部离开，销毁UI提示
        _illnessWidgets.Remove(patient.IllnessID);
        _pendingTipsPatients.Remove(patient.IllnessID);
        _allWidgets.Remove(widget);
        MemoryPool.Release(widget);
    }

    /// <summary>
    /// 点击一个患者时选中该患者并显示提示
    /// </summary>
    public void SelectAPatient(Patient patient)
    {
        if (_curSelected == patient)
        {
            return;
        }
        // Followed patients already have a widget, so selecting them does nothing. The single
        // selection widget is moved to the new patient rather than recreated.
        if (_followedWidgetPatientSet.Contains(patient))
        {
            return;
        }
        if (_curSelectedWidget != null)
        {
            _curSelectedWidget.ChangeFollowTarget(patient);
        }
        else
        {
            _curSelectedWidget = CreateWidget(patient);
            _allWidgets.Add(_curSelectedWidget);
        }
        _curSelected = patient;
    }

    public void Deselect()
    {
        if (_curSelected == null)
        {
            return;
        }
        // Only the selection widget is released here; illness widgets are untouched.
        _allWidgets.Remove(_curSelectedWidget);
        MemoryPool.Release(_curSelectedWidget);
        _curSelectedWidget = null;
        _curSelected = null;
    }

    public void ViewPatientTips(Patient patient)
    {
        if (!patient.Illness.bWatched)
        {
            // Marking the illness watched first removes its new-illness widget before the info
            // view opens.
            OnIllnessWatched(patient.Illness);
        }
        Deselect(); // 打开面板、医治患者、轮换病人的时候
        ModuleLocator.UI.ShowUI<PatientInfoView>(patient);
    }
    //================================================================================//
    #region 私有方法
    private void OnIllnessWatched(Illness illness)
    {
        illness.ExecuteWatch();
        if (_illnessWidgets.TryGetValue(illness.ID, out var widget))
        {
            widget.Clear();
            _illnessWidgets.Remove(illness.ID);
            _pendingTipsPatients.Remove(illness.ID);
            _allWidgets.Remove(widget);
            // Every followed patient of this illness is dropped; when they leave later, they
            // return at the watched check.
            _followedWidgetPatientSet.RemoveWhere(p => p.IllnessID == illness.ID);
        }
    }

    private IllnessFollowObjectWidget CreateWidget(Patient patient, bool newIllness = false)
    {
        // newIllness picks the prefab: true for an unseen illness, false for the selection widget.
        IllnessFollowObjectWidget widget = MemoryPool.Acquire<IllnessFollowObjectWidget>();
        widget.BindData(_canvas.transform, patient, newIllness);
        return widget;
    }

    private void OnWillChangeMap(int mapID)
    {
        // The selection widget is also in _allWidgets, so both kinds of widget are cleared here.
        foreach (var item in _allWidgets)
        {
            item.Clear();
        }
        _allWidgets.Clear();
        _illnessWidgets.Clear();
        _pendingTipsPatients.Clear();
        _followedWidgetPatientSet.Clear();
        _curSelected = null;
        _curSelectedWidget = null;

        // Cached objects are destroyed, but the per-illness lists stay in the dictionary, empty,
        // for reuse.
        foreach (var item in _patientGameObjectCache.Values)
        {
            foreach (var obj in item)
            {
                Object.Destroy(obj);
            }
            item.Clear();
        }
    }

    void OnGameWorldReady()
    {
        // The threshold is read when the world is ready; until then cures compare against 0.
        _piggyBankActiveThreshold = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.PiggyBankActiveThreshold;
    }

    void TryToStartGuide(Patient patient)
    {
        // Only flu patients start the CrazyFlu guide, and only until that guide is completed.
        if (patient.IllnessID!= GameSettings.FluIllnessID)
        {
            return;
        }
        if (GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.CrazyFlu))
        {
            return;
        }
        GameSystemLocator.GuideSystem.GuideInstigator = patient; // 任意触发对象即可
        GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.CrazyFlu);
    }

    void OnPatientCured(Patient patient)
    {
        OnPatientCured(patient.IllnessID, 1);
    }

    void OnPatientCured(int id, int count)
    {
        LevelData levelData = GameSystemLocator.PlayerSystem.CurLevelData;
        // TryGetValue leaves preCount at 0 for a new ID; 4 recorded plus a count of 3 stores 7.
        levelData.CuredRecords.TryGetValue(id, out int preCount);
        preCount += count;
        levelData.CuredRecords[id] = preCount;

        GameConfig.Map curGameMap = GameSystemLocator.PlayerSystem.MapConfig;
        // The reward per cure comes from the first unlock entry with this ID. An ID missing from
        // the list still records the cure but adds no reward. ItemCount 5 with a count of 3 adds
        // 15.
        for (int i = 0; i < curGameMap.PatientUnlockList.Count; i++)
        {
            if (curGameMap.PatientUnlockList[i].ID == id)
            {
                levelData.CuredRewards += curGameMap.PatientUnlockList[i].ItemCount * count;
                break;
            }
        }
        // PiggyBankReady is sent on every cure while the total stays above the threshold, not only
        // when it first crosses it.
        if (levelData.CuredRewards > _piggyBankActiveThreshold)
        {
            GameEvent.Send(HospitalEvent.PiggyBankReady);
        }
    }



    #endregion
}
