/*
 * Scripted sequences that combine camera moves, timelines, UI and events: a currency grant spread
 * over frames, the map-completion sequence, a guided patient walk-in, the opening story, and the
 * build-preview and new-level transitions. Each sequence chains its steps with awaits, and callers
 * either await it or let it run unawaited. The map-completion and build-preview sequences take
 * control away with LoseControl and give it back with RegainControl.
 */
using System.Threading;
using AlkaidEngine;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GameLogic;
using UnityEngine;
using UnityEngine.Playables;

public static class ProceduralAnimation
{
    /// <summary>
    /// 增加货币数量
    /// </summary>
    public static async UniTask AddCurrency(int itemID, int count, CancellationToken clt, int delayTime = 0)
    {
        // delayTime is in milliseconds and runs before anything is added.
        if (delayTime > 0)
            await UniTask.Delay(delayTime);
        PlayerSystem playerSystem = GameSystemLocator.PlayerSystem;

        // Counts below 10 are added at once. Larger counts go in ten equal parts, one per frame,
        // then the remainder: 1005 adds 100 ten times, then 5.
        if (count < 10)
        {
            playerSystem.AddItem(itemID, count);
            return;
        }

        int loopMax = 10;
        int loopIndex = 1;
        int countPerLoop = count / loopMax;

        while (loopIndex <= loopMax)
        {
            playerSystem.AddItem(itemID, countPerLoop);
            // Once clt is cancelled, NextFrame throws, so the parts not yet added and the
            // remainder are skipped.
            await UniTask.NextFrame(clt);
            ++loopIndex;
        }

        int finalCount = count - countPerLoop * loopMax;
        if (finalCount > 0)
            playerSystem.AddItem(itemID, finalCount);
    }

    public static async UniTaskVoid PlayMapChallengeCompleteAnimation()
    {
        BIReporter.OnEvent_end_stage();
        // Control is taken, guides are turned off and every view except GameMainView is closed.
        // Then the steps run in order: centre the camera, zoom out at 1.5x speed, play the effect.
        GameEvent.Send(AppEvent.LoseControl);
        GameSystemLocator.GuideSystem.Enable = false;
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        await MoveCameraToCenter();
        await CameraZoomOutAndSpeedUpGame();
        await PlayMissionCompleteEffect();
        GameConfig.Map mapConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        // Time scale stays at 1.5 through the ending dialogue; its callback restores 1.0, opens
        // the world map and gives control back.
        ModuleLocator.UI.ShowUI<DialogueView>(mapConfig.EndingStory, () =>
        {
            Time.timeScale = 1.0f;
            ModuleLocator.UI.ShowUI<WorldMapView>(true);
            GameEvent.Send(AppEvent.RegainControl);
            BIReporter.OnEvent_mission_complete_anim_end();
        });
    }

    private static async UniTask MoveCameraToCenter()
    {
        Vector3 centerPos = GameBase.Singleton<SimulateDirector>.Instance.SimulationWorldMetaInfo.SceneCenterGo.transform.position;
        GameSystemLocator.CameraSystem.MoveCamera(centerPos, false, 0.2f);
        // The wait matches the 0.2 s camera move, so the zoom starts after the camera arrives.
        await UniTask.WaitForSeconds(0.2f);
    }

    private static async UniTask CameraZoomOutAndSpeedUpGame()
    {
        Time.timeScale = 1.5f;
        Camera camera = GameSystemLocator.CameraSystem.Camera;
        float startSize = camera.orthographicSize;
        int targetSize = 20;
        float accumulateElapsedTime = 0.0f;
        float duration = 2.0f;
        // The lerp factor is elapsed GameTime over 2 s, so from size 12 the halfway point is 16.
        // Mathf.Lerp clamps, so the final frame's overshoot still lands on 20.
        while (accumulateElapsedTime < duration)
        {
            accumulateElapsedTime += GameTime.DeltaTime;
            camera.orthographicSize = Mathf.Lerp(startSize, targetSize, accumulateElapsedTime / duration);
            await UniTask.Yield();
        }
    }

    private static async UniTask PlayMissionCompleteEffect()
    {
        GameObject missionCompleteEffect = ModuleLocator.Resource.LoadAsset<GameObject>("Canvas_Clearance_01");
        missionCompleteEffect.transform.SetParent(ModuleLocator.UI.UIRoot.transform);
        missionCompleteEffect.transform.localPosition = Vector3.zero;
        missionCompleteEffect.transform.localScale = Vector3.one;
        // This wait uses scaled time, so at 1.5x it ends after about 3.3 real seconds.
        await UniTask.WaitForSeconds(5);
        Object.Destroy(missionCompleteEffect);
    }

    public static async UniTaskVoid PlaceAPatientInScene()
    {
        var patientTargetPosition = new Vector3(11.24f, 0.11f, 8.35f);
        var spawnPosition = new Vector3(8.66f, 0.11f, 17.7f);

        // Spawn data 17 and both positions are fixed. The patient appears at the spawn point, is
        // registered as Checking, walks to the target and then leaves guide mode.
        GameConfig.PatientSpawnDataConfig patientSpawnData = GameBase.Singleton<ConfigProvider>.Instance.Tables.PatientSpawnDataTable.Get(17);
        var patient = MemoryPool.Acquire<Patient>();
        patient.Init(1, patientSpawnData);


        await patient.SpawnForGuide(spawnPosition);

        patient.AIType = ActorAIType.Checking;
        GameBase.Singleton<SimulateDirector>.Instance.AddPatient(patient);
        await patient.MoveToDestination(patientTargetPosition, GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token, 0f);
        patient.ExitGuide();
        
        // The camera follows this patient only while the PharmacyBuilt guide is still incomplete.
        if (!GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.PharmacyBuilt))
        {
            //跟随病人
            GameSystemLocator.CameraSystem.FollowActor = patient;
        }
    }

    public static async UniTaskVoid PlayOpenStoryAnimation()
    {
        //添加cinemachineBrain组件到相机
        GameSystemLocator.CameraSystem.Camera.gameObject.GetOrAddComponent<CinemachineBrain>();

        float blackCurtainFadeInTime = 0.5f;
        // The timeline's canvas is switched to screen-space-camera on the UI camera, and the
        // prefab is destroyed after the director's duration.
        GameObject showPlayPrefab = await ModuleLocator.Resource.LoadGameObjectAsync("P_PlayShow_01");
        var timeLineDirector = showPlayPrefab.GetComponent<PlayableDirector>();
        var canvas = showPlayPrefab.GetComponentInChildren<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = ModuleLocator.UI.UICamera;

        await UniTask.WaitForSeconds((float)timeLineDirector.duration);
        Object.Destroy(showPlayPrefab);

        // The curtain hides the camera's jump to a fixed orthographic pose, and the next wait
        // equals the 0.5 s curtain time.
        ModuleLocator.UI.ShowUI<BlackCurtainView>(blackCurtainFadeInTime);

        GameSystemLocator.CameraSystem.Camera.orthographic = true;
        GameSystemLocator.CameraSystem.Camera.orthographicSize = 12;
        GameSystemLocator.CameraSystem.Camera.transform.eulerAngles = new Vector3(50, 180, 0);
        GameSystemLocator.CameraSystem.MoveCamera(new Vector3(3.3f, 0, 14.8f), false, 0.1f);

        await UniTask.WaitForSeconds(blackCurtainFadeInTime);
        // Zone 401101 must exist and have a staff member at index 0. The camera pans to that staff
        // member over 1 s, then dialogue group 1 opens at its dialog socket.
        Zone zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(401101);
        Staff staff = zone.GetStaffByIndex(0);
        float moveTime = 1.0f;
        GameSystemLocator.CameraSystem.MoveCamera(staff.RootTransform.position, false, moveTime);
        //等待视觉镜头移动到药剂师位置
        await UniTask.WaitForSeconds(moveTime);
        //等待药剂师开始说话
        GameConfig.DialogueGroupConfig dialogueGroup = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueGroupTable.Get(1);
        
        ModuleLocator.UI.ShowUI<InteractBubbleView>(dialogueGroup, staff.DialogSocket, ()=>
        {
            // The construction guide starts only through this callback.
            GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.GPCConstructionGuide);
        });
    }

    public static async UniTaskVoid PlayBuildNextLevelPreviewAnimation()
    {
        GameEvent.Send(AppEvent.LoseControl);
        GameEvent.Send(HospitalEvent.BuildNewLevelBegin);
        //添加cinemachineBrain组件到相机
        GameSystemLocator.CameraSystem.Camera.gameObject.GetOrAddComponent<CinemachineBrain>();
        GameObject showPlayPrefab = await ModuleLocator.Resource.LoadGameObjectAsync(GameSystemLocator.PlayerSystem.MapConfig.BuildEffPrefab);
        showPlayPrefab.transform.position = Vector3.zero;
        GameBase.Singleton<SimulateDirector>.Instance.AllZoneIgnoreClick();
        //在忽略画布后隐藏ui根节点，防止鼠标射线无法射出。
        ModuleLocator.UI.UIRoot.gameObject.SetActive(false);
        PlayableDirector timeLineDirector = showPlayPrefab.GetComponentInChildren<PlayableDirector>();
        await UniTask.NextFrame();
        // After one frame, the sequence waits for the timeline's length and then gives control
        // back.
        await UniTask.WaitForSeconds((float)timeLineDirector.duration);
        GameEvent.Send(AppEvent.RegainControl);
    }

    public static async UniTaskVoid FirstEnterNewLevelAnimation(int id)
    {
        CinemachineBrain cinemachineBrain =
            GameSystemLocator.CameraSystem.Camera.gameObject.GetOrAddComponent<CinemachineBrain>();
        // The Cinemachine brain is turned off so the tween can drive CameraSize to 25 over 1 s.
        // The map change then runs unawaited, and the complete event fires 2 s later.
        cinemachineBrain.enabled = false;
        await DOTween.To(()=>GameSystemLocator.CameraSystem.CameraSize, x=> GameSystemLocator.CameraSystem.CameraSize = x, 25f, 1).ToUniTask();
        GameBase.Singleton<SimulateDirector>.Instance.ChangeMap(id).Forget();
        await UniTask.WaitForSeconds(2);
        GameEvent.Send(HospitalEvent.BuildNewLevelComplete);
    }
}
