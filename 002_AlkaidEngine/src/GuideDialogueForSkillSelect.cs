/*
 * A guide dialogue variant that hides the target ring. A click through the mask finishes the step
 * only while a StaffSkillInfoView is open; otherwise the dialogue stays up.
 */
using AlkaidEngine;

[View(UILayer.Tips,"UP_GuideDialogueView",false,10)]
public class GuideDialogueForSkillSelect : GuideDialogueView
{
    public override void BindScriptComponent()
    {
        base.BindScriptComponent();
        this._tfRing.gameObject.SetActive(false);
    }

    protected override void GuideStepFinish()
    {
        if (ModuleLocator.UI.GetView<StaffSkillInfoView>() != null)
        {
            Close();
            GameSystemLocator.GuideSystem.CompleteCurGuideStep();
        }
    }
}
