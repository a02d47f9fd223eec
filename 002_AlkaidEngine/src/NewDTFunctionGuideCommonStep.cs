/*
 * Opens the facility upgrade view for zone ZoneID and points a function guide at HollowPath inside
 * it, with configurable arrow style and text offset. Exit sets the time scale back to 1, undoing
 * the pause from NewDTFunctionGuideStep1.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class NewDTFunctionGuideCommonStep : GuideStep
{
    public string DialogueID;
    public string HollowPath;
    public int ArrowStyle;
    /// <summary>
    /// This stays 0 when a module leaves it unset, as step5 and step6 do.
    /// </summary>
    public int TextOffsetType;
    public int ZoneID;
    public NewDTFunctionGuideCommonStep(StrongGuideModule ownerModule)
    {
        _ownerModule = ownerModule;
    }

    public override bool CanSkip()
    {
        return false;
    }

    public override void OnEnter()
    {
        var zone = GameBase.Singleton<SimulateDirector>.Instance.GetZoneById(ZoneID);
        ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone);
        var target = ModuleLocator.UI.GetView<FacilityUpgradeView>().rectTransform.Find(HollowPath);
        ModuleLocator.UI.ShowUI<GuideFunctionView>(ModuleLocator.Localization.GetString(DialogueID), target, ArrowStyle, TextOffsetType);
    }

    public override void OnExit()
    {
        Time.timeScale = 1.0f;
    }
}
