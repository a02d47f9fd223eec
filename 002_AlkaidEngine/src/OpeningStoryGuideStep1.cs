/*
 * Plays the opening story scene with the UI hidden: the camera moves to a target, a guide patient
 * spawns and walks to a set spot, then the UI returns and a dialogue group opens. OnEnter starts
 * that sequence without awaiting it. OnExit ends the patient's guide mode, makes the camera follow
 * it and sends tutorial-completion tracking events, using the _patient that ExecuteGuide assigned.
 * The step cannot be skipped.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;
using GameBase;
using GameConfig;
using UnityEngine.UI;
using YooAsset;

// ReSharper disable once CheckNamespace
public class OpeningStoryGuideStep1 : GuideStep
{
	private Patient _patient;
	private int DialogueGroupId = 4;
	public Vector3 CameraTarget = new Vector3(11.79f, 0f, 8.15f);
	
	public Vector3 PatientTargetPosition = new Vector3(11.24f, 0.11f, 8.35f);
	
	public Vector3 PatientSpawnPosition = new Vector3(8.66f, 0.11f, 17.7f);
	public OpeningStoryGuideStep1(StrongGuideModule ownerModule) : base()
	{
		_ownerModule = ownerModule;
	}

    public override bool CanSkip()
    {
		return false;
    }

    public override void OnEnter()
    {
	    Log.Info("进入开业剧情");
		ExecuteGuide().Forget();
    }

    public override void OnExit()
    {
	    _patient.ExitGuide();
	    GameSystemLocator.CameraSystem.FollowActor = _patient;
	    SDKProvider.Instance.TrackAFEvent("af_tutorial_completion", "");
	    SDKProvider.Instance.TrackFirebaseEvent("Tutorial_Completed", "");
	    SDKProvider.Instance.TrackFacebookEvent("fb_mobile_tutorial_completion", "");
    }

    async UniTask ExecuteGuide()
    {
	    ModuleLocator.UI.UIRoot.gameObject.SetActive(false);
	    GameSystemLocator.CameraSystem.MoveCamera(CameraTarget, true, 0.2f);
	    // Waits as long as the 0.2-second camera move before correcting the camera position.
	    await UniTask.WaitForSeconds(0.2f);
	    GameSystemLocator.CameraSystem.CorrectCameraPosition();
	    var patientSpawnDataConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.PatientSpawnDataTable.Get(17);
	    _patient = MemoryPool.Acquire<Patient>();
	    _patient.Init(1, patientSpawnDataConfig);
	    await _patient.SpawnForGuide(PatientSpawnPosition);
	    // The AI type is set only after spawning has finished, while the patient stands at the
	    // spawn position.
	    _patient.AIType = ActorAIType.Checking;
	    GameBase.Singleton<SimulateDirector>.Instance.AddPatient(_patient);
	    // The walk is tied to the world cancellation token, so cancelling the world cancels this
	    // await as well.
	    await _patient.MoveToDestination(PatientTargetPosition,GameBase.Singleton<SimulateDirector>.Instance.WorldCTS.Token);
	    // The UI comes back only after the patient reaches its target, so the dialogue opens over
	    // the finished scene.
	    ModuleLocator.UI.UIRoot.gameObject.SetActive(true);
	    ModuleLocator.UI.ShowUI<DialogueView>(DialogueGroupId);
    }
}
