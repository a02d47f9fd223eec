/*
 * The hire step of the GPC guide. It opens the candidates view for staff slot 0 of zone ZoneID and
 * highlights HollowRectPath inside it, and it reports itself skippable once that slot is
 * recruited. On exit it plays a voice line immediately. One frame later it closes the facility
 * upgrade view and corrects the camera position.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;

public class GPCStaffRecruitGuideStep : GuideStep
{
    public int ZoneID;
    public string DialogueID;
    public string HollowRectPath = string.Empty;
    public int ArrowStyle = 1;

    public GPCStaffRecruitGuideStep(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }
    public override bool CanSkip()
    {
        if (SkipCauseByStaff())
            return true;
        return false;
    }

    bool SkipCauseByStaff()
    {
        // This step always checks slot 0; it has no StaffIndex field.
        if (GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(0).IsRecruited)
        {
            return true;
        }
        return false;
    }

    public override void OnEnter()
    {
        var staff = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID).GetStaffByIndex(0);
        // The view receives the staff object itself, whereas GPCDialogueGuideStep2 passes a
        // StaffType.
        ModuleLocator.UI.ShowUI<CandidatesView>(staff);

        var view = ModuleLocator.UI.GetView<CandidatesView>();
        var target = view.rectTransform.Find(HollowRectPath);
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), target, ArrowStyle, 0);
    }
    public override void OnExit()
    {
        ModuleLocator.Audio.Play(AudioType.Voice, "AU_Voice_Emma_Prize01", false, 1f, false, false);

        ExecuteExitTask().Forget();
    }

    private async UniTaskVoid ExecuteExitTask()
    {
        // The one-frame wait lets the exit return before the view closes and the camera moves.
        await UniTask.NextFrame();
        ModuleLocator.UI.CloseView<FacilityUpgradeView>();
        GameSystemLocator.CameraSystem.CorrectCameraPosition(true);
    }
}
