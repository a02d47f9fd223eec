/*
 * Pauses the game, closes every view except the main one, stops camera following, moves the camera
 * to the zone's marker and then shows a localized dialogue. On exit it calls the zone's OnClick.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyRibbonCuttingGuideStep : GuideStep
{
	public int ZoneID = 301101;
	public string DialogueID = "1199985";
	public PharmacyRibbonCuttingGuideStep(StrongGuideModule module) : base()
	{
		_ownerModule = module;
	}
	public override bool CanSkip()
	{
		return false;
	}
	public override void OnEnter()
	{
		GuideTask().Forget();
	}

    public override void OnExit()
    {
	
		// Leaving the step triggers the zone's click handling, as if the player had tapped the
		// zone.
		GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).OnClick();
	}

	async UniTaskVoid GuideTask()
	{
		Time.timeScale = 0;

		ModuleLocator.UI.CloseAllWithOut<GameMainView>();
		//镜头
		Zone targetZone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);

		GameSystemLocator.CameraSystem.StopFollowActor();
		GameSystemLocator.CameraSystem.MoveCamera(targetZone.BuildableMaker.transform.position, false, 0.2f);
		// Real-time wait, since timeScale is 0 at this point.
		await UniTask.WaitForSeconds(0.2f, true);

		GuideUIStyle guideUIStyle = new GuideUIStyle();
		guideUIStyle.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
		ModuleLocator.UI.ShowUI<GuideDialogueView>(guideUIStyle);
	}
}
