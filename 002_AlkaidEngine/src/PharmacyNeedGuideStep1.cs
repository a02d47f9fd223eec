/*
 * Pauses the game, closes every view except the main one, stops camera following and moves the
 * camera to the zone's buildable marker, then shows a localized dialogue.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyNeedGuideStep1 : GuideStep
{
	public int ZoneID;
	public string DialogueID;
	public PharmacyNeedGuideStep1(StrongGuideModule ownerModule) : base()
	{
		_ownerModule = ownerModule;
	}
	public override bool CanSkip()
	{
		return false;
	}
	public override void OnEnter()
	{
		ExecuteGuide().Forget();
	}

    public override void OnExit()
    {
	}

	async UniTaskVoid ExecuteGuide()
	{
		Time.timeScale = 0f;

		ModuleLocator.UI.CloseAllWithOut<GameMainView>();
		//镜头
		Zone targetZone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);

	   GameSystemLocator.CameraSystem.StopFollowActor();
		GameSystemLocator.CameraSystem.MoveCamera(targetZone.BuildableMaker.transform.position, false, 0.2f);
		// Ignores time scale because timeScale was set to 0 above; a scaled wait would never
		// finish.
		await UniTask.WaitForSeconds(0.2f, true);

		GuideUIStyle guideUIStyle = new GuideUIStyle();
		guideUIStyle.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
		ModuleLocator.UI.ShowUI<GuideDialogueView>(guideUIStyle);
		
		

	}
}
