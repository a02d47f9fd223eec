/*
 * Points the player at one control inside the already open staff skill info view. OnEnter finds
 * the child at HollowPath and shows the function guide with the localized DialogueID text and
 * ArrowStyle, and the step cannot be skipped.
 */
using AlkaidEngine;
using GameConfig;
using UnityEngine;

public class SkillTrainingStrongGuideStep3    : GuideStep
{
    public string                DialogueID;

    public string                HollowPath;

    public int ArrowStyle;

    public SkillTrainingStrongGuideStep3(StrongGuideModule ownerModule)
    {
        _ownerModule        = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }
    
    public override void OnEnter()
    {
        Transform target = ModuleLocator.UI.GetView<StaffSkillInfoView>().rectTransform.Find(HollowPath);
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), target, ArrowStyle, 0);
    }

    public override void OnExit()
    {

    }
}
