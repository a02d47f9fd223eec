/*
 * Shows a clickable dialogue bubble over the first patient; the click completes the current guide
 * step and releases the camera. On exit it closes the facility upgrade view, restores normal time
 * and, one frame later, fills the waiting points with patients before spawning another.
 */
using System;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyBuiltCompleteGuideStep : GuideStep
{
	public int DialogueGroup=5;
	
	public PharmacyBuiltCompleteGuideStep(StrongGuideModule ownerModule) : base()
	{
		_ownerModule = ownerModule;
	}
	public override bool CanSkip()
	{
		return false;
	}
	public override void OnEnter()
	{
		Action action = () =>
		{
			//完成当前步骤
			GameSystemLocator.GuideSystem.CompleteCurGuideStep();
			GameSystemLocator.CameraSystem.FollowActor=null;
		};

		var dialogueGroupConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueGroupTable.Get(DialogueGroup);

		// Index 0 requires at least one patient to be registered with the director.
		var patient = GameBase.Singleton<SimulateDirector>.Instance.Patients[0];
		ModuleLocator.UI.ShowUI<InteractBubbleView>(dialogueGroupConfig,patient.DialogSocket,action);
		
	}

    public override void OnExit()
    {
		ModuleLocator.UI.CloseView<FacilityUpgradeView>();
		Time.timeScale = 1f;
		ExitTask().Forget();

	}

	async UniTaskVoid ExitTask()
    {
		// One frame passes after exit before the spawn calls run.
		await UniTask.NextFrame();
		GameSystemLocator.CameraSystem.FollowActor = null;
		// Spawning a further patient waits until filling the waiting points has finished.
		await GameSystemLocator.PatientSpawnSystem.FillPatientToWaitingPoint();
		GameSystemLocator.PatientSpawnSystem.SpawnPatient();
	}

}
