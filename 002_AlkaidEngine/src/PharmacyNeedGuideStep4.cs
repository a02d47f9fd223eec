/*
 * Opens SpeedupBuildZoneView for the zone and points a hint at HollowRectPath. On exit it closes
 * every view except the main one, restores time one frame later and tries to start the
 * RoomRibbonCutting guide.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyNeedGuideStep4 : GuideStep
{
	public int ZoneID;
	public string DialogueID;
	public string HollowRectPath = string.Empty;
	public int ArrowStyle = 1;
	public PharmacyNeedGuideStep4(StrongGuideModule ownerModule) : base()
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
		ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(targetZone);
		var ui = ModuleLocator.UI.GetView<SpeedupBuildZoneView>();
		var targetT = ui.rectTransform.Find(HollowRectPath);
		

		ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), targetT,ArrowStyle,0);
		
		
		

	}
    public override void OnExit()
    {
		ModuleLocator.UI.CloseAllWithOut<GameMainView>();
		ExitTask().Forget();

	}

	async UniTaskVoid ExitTask()
    {
		// Time is restored and the next guide starts only on the frame after the views close.
		await UniTask.NextFrame();

		// This undoes the timeScale of 0 set by PharmacyNeedGuideStep1 in the same module.
		Time.timeScale = 1f;
		GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.RoomRibbonCutting);
	}
}
