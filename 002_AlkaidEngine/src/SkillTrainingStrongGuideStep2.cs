/*
 * Anchors a bottom-styled dialogue to the HollowPath element inside the open SkillTrainingListView
 * and shows it with GuideDialogueForSkillSelect.
 */
using AlkaidEngine;
using GameConfig;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class SkillTrainingStrongGuideStep2:GuideStep
{
   public string DialogueID;
    public string HollowPath;
    public SkillTrainingStrongGuideStep2(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        // The list view must already be open, because its rectTransform is used directly.
        var ui = ModuleLocator.UI.GetView<SkillTrainingListView>();
        GuideUIStyle guideUIStyle = new GuideUIStyle();
        guideUIStyle.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
        guideUIStyle.TargetTransform = ui.rectTransform.Find(HollowPath);
        guideUIStyle.DialogueStyle = (int)DialogueUIStyleType.StyleBottom;
        ModuleLocator.UI.ShowUI<GuideDialogueForSkillSelect>(guideUIStyle);
    }

    public override void OnExit()
    {
    }
}
