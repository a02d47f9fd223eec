/*
 * Reusable guide step that opens a view if it is not already open and can close every other window
 * except one. It then shows GuideFunctionView pointing at a child found by HollowPath, using the
 * configured arrow style and text offset.
 */
using System;
using AlkaidEngine;

public class CommonFunctionGuideStep : GuideStep
{
    public string DialogueID;
    public string HollowPath;
    public int ArrowStyle;
    public Type ViewType;
    public int TextOffsetType;
    public object UserData;
    public Type CloseWithOutType;

    public CommonFunctionGuideStep(StrongGuideModule ownerModule) : base()
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        var view = ModuleLocator.UI.GetView(ViewType);
        if (view == null)
        {
            // UserData is passed only when the view has to be opened here; a view that is already
            // open keeps its current data.
            ModuleLocator.UI.ShowUI(ViewType, UserData);
            view = ModuleLocator.UI.GetView(ViewType);
        }

        if (CloseWithOutType != null)
        {
            var view2 = ModuleLocator.UI.GetView(CloseWithOutType);
            ModuleLocator.UI.CloseAllWithOut(view2);
        }

        var targetTransform = view.rectTransform.Find(HollowPath);
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), targetTransform,
            ArrowStyle, TextOffsetType);
    }

    public override void OnExit()
    {
    }
}
