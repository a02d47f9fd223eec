/*
 * Moves the camera to the zone's marker and shows a localized dialogue straight away; exit does
 * nothing.
 */
using AlkaidEngine;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyNeedGuideStep3 : GuideStep
{
	public int ZoneID;
	public string DialogueID;
	public PharmacyNeedGuideStep3(StrongGuideModule ownerModule) : base()
	{
		_ownerModule = ownerModule;
	}
	public override bool CanSkip()
	{
		return false;
	}
	public override void OnEnter()
	{
		var targetZone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
		// There is no wait here, so the dialogue appears while the camera is still moving.
		GameSystemLocator.CameraSystem.MoveCamera(targetZone.BuildableMaker.transform.position,false,0.2f);

		GuideUIStyle guideUIStyle = new GuideUIStyle();
		guideUIStyle.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
		ModuleLocator.UI.ShowUI<GuideDialogueView>(guideUIStyle);

		
	}
    public override void OnExit()
    {

    }
}
