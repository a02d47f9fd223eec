/*
 * Opens the candidates view for StaffType.Doctor and lays a non-full-screen dialogue over it. On
 * exit it closes FacilityUpgradeView.
 */
using AlkaidEngine;
using GameConfig;

public class GPCDialogueGuideStep2 : GuideStep
{
    public string DialogueID = "9200001";
    public GPCDialogueGuideStep2(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }
    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        Log.Info("进入GPC引导第一步");
        ModuleLocator.UI.ShowUI<CandidatesView>(StaffType.Doctor);
        GuideUIStyle style = new GuideUIStyle();
        style.DialogContent = ModuleLocator.Localization.GetString(DialogueID);
        ModuleLocator.UI.ShowUI<GuideDialogueNotFullScreen>(style);


    }

    public override void OnExit()
    {
        ModuleLocator.UI.CloseView<FacilityUpgradeView>();
    }
}
