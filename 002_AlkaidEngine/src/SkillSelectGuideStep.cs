/*
 * Points a localized hint at the target transform that the open SkillResearchView exposes; the
 * step cannot be skipped.
 */
using AlkaidEngine;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class SkillSelectGuideStep : GuideStep
{ 
    public string DialogueID;
    public int ArrowStyle;
    public SkillSelectGuideStep(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
		// GetView must find an open SkillResearchView, because its result is used directly.
		var targetT = ModuleLocator.UI.GetView<SkillResearchView>().GuideTargetTransform;
		ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), targetT, ArrowStyle, 0);
    }

    public override void OnExit()
    {
		
	}
}
