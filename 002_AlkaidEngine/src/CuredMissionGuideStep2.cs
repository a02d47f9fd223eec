/*
 * Highlights a child of the main view with a function guide. On exit it waits a frame, restores
 * the normal time scale and asks the guide system to start the TriageExpansion guide, which chains
 * the next module after this one.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class CuredMissionGuideStep2 : GuideStep
{

    public string HollowPath;
    public string DialogueID = "1199987";
    public CuredMissionGuideStep2(StrongGuideModule module)
    {
        _ownerModule = module;
    }
    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        var target = ModuleLocator.UI.GetView<GameMainView>().rectTransform.Find(HollowPath);
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), target, 2, 0);
    }
    public override void OnExit()
    {
        // OnExit cannot await, so the delayed work runs as a fire-and-forget task and OnExit
        // returns at once.
        ExecuteExitTask().Forget();
    }

    public async UniTaskVoid ExecuteExitTask()
    {
        // The one-frame deferral lets the current exit return before time resumes and another
        // guide is requested.
        await UniTask.NextFrame();
        Time.timeScale = 1.0f;
        GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.TriageExpansion);
    }
}
