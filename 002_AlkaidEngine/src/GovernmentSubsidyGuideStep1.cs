/*
 * Closes the views other than GameMainView and points a function guide at the transform of
 * GuideSystem.UIInstigator, using arrow style 2 and text offset 2. The step has no skip condition
 * and does no exit work.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;

public class GovernmentSubsidyGuideStep1 : GuideStep
{
    public string DialogueID;
    public GovernmentSubsidyGuideStep1(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), GameSystemLocator.GuideSystem.UIInstigator.transform, 2, 2);

    }

    public override void OnExit()
    {
    }
}
