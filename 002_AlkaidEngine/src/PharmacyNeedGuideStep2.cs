/*
 * Opens BuildZoneView for the zone and points a localized hint at the child found by
 * HollowRectPath. On exit it restarts camera following.
 */
using AlkaidEngine;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyNeedGuideStep2 : GuideStep
{
	public int ZoneID;
	public string DialogueID;
	public string HollowRectPath=string.Empty;
	public int ArrowStyle = 1;
	public PharmacyNeedGuideStep2(StrongGuideModule ownerModule) : base()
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
		ModuleLocator.UI.ShowUI<BuildZoneView>(targetZone);
		var ui = ModuleLocator.UI.GetView<BuildZoneView>();
		// Transform.Find returns null when the path does not match a child of the view.
		var targetT = ui.rectTransform.Find(HollowRectPath);
		ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID),targetT,ArrowStyle,0);
		
	}
    public override void OnExit()
    {
		GameSystemLocator.CameraSystem.StartFollowActor();
    }
}
