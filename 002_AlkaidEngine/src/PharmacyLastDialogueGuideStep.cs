/*
 * Completes itself as soon as it is entered, then one frame later starts the
 * PharmacyBuiltDialogueComplete module; on exit it closes FacilityUpgradeView.
 */
using System;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class PharmacyLastDialogueGuideStep : GuideStep
{
	public int DialogueGroup=5;
	public int ZoneID=301101;

	public PharmacyLastDialogueGuideStep(StrongGuideModule ownerModule) : base()
	{
		_ownerModule = ownerModule;
	}
	public override bool CanSkip()
	{
		return false;
	}

	public override void OnEnter()
    {
		EnterTask().Forget();
	}

	async UniTaskVoid EnterTask()
	{
		GameSystemLocator.GuideSystem.CompleteCurGuideStep();
		// The frame gap lets the completion settle before the next module is started.
		await UniTask.NextFrame();
		
		GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.PharmacyBuiltDialogueComplete);

	}

	public override void OnExit()
    {
        ModuleLocator.UI.CloseView<FacilityUpgradeView>();
    }
}
