/*
 * Waits 1.5 real-time seconds, completes itself, then one frame later starts the PharmacyBuilt
 * guide; on exit it restores timeScale to 1.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyRibbonCuttingLastGuideStep : GuideStep
{
	public PharmacyRibbonCuttingLastGuideStep(StrongGuideModule module) : base()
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
		// This undoes the pause set by PharmacyRibbonCuttingGuideStep.
		Time.timeScale = 1f;
	}

	async UniTaskVoid GuideTask()
	{
		// Ignoring time scale is needed because the game is still paused here.
		await UniTask.WaitForSeconds(1.5f, true);
		GameSystemLocator.GuideSystem.CompleteCurGuideStep();
		await UniTask.NextFrame();
		GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.PharmacyBuilt);
	}
}
