/*
 * Centres the camera on the zone's buildable marker, then pauses the game, closes every view
 * except the main one and shows a localized guide dialogue.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyBuiltGuideStep1 : GuideStep
{
	public int ZoneId=301101;
	
	public string DialogueID="9200001";
	public PharmacyBuiltGuideStep1(StrongGuideModule ownerModule) : base()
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
		Zone targetZone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneId);
		GameSystemLocator.CameraSystem.MoveCamera(targetZone.BuildableMaker.transform.position, false, 0.2f);
		// This wait uses scaled time, so it runs before time is frozen below.
		await UniTask.WaitForSeconds(0.2f);
		
		// The pause comes after the wait because a scaled-time wait would never finish at
		// timeScale 0.
		Time.timeScale = 0;
		ModuleLocator.UI.CloseAllWithOut<GameMainView>();
		GuideUIStyle guideUIStyle = new GuideUIStyle();
		guideUIStyle.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
		ModuleLocator.UI.ShowUI<GuideDialogueView>(guideUIStyle);
	}
}
