/*
 * Weak hint on the build view's build button. It is allowed while the current map id is 1 or
 * lower, and it is destroyed once the player moves past map 1.
 */
using AlkaidEngine;
using UnityEngine;
/// <summary>
/// 区域建造的弱引导
/// </summary>
public class ZoneBuildWeakGuideModule : WeakGuideModule
{
    public ZoneBuildWeakGuideModule()
    {
        ModuleType = WeakGuideModuleType.ZoneBuildWeakGuide;
        GuideTargetPath = "BtnBuild";
        GuideWidgetFileName = "UP_WeakGuideWidget";
        MapID = 1;

        TextID = "9010000";
    }
    protected override bool CanStartGuide()
    {
        // Only the map id is checked here, so no level or loading checks apply.
        if (GameSystemLocator.PlayerSystem.CurMapID > 1)
        {
            return false;
        }

        return true;
    }

    public override void TryStartGuide()
    {
        if (!CanStartGuide())
        {
            DestroyWidget();
            return;
        }

        if (IsGuideInProgress())
        {
            return;
        }

        // Takes whatever BuildZoneView instance is returned and searches it for the button.
        BuildZoneView buildZoneView = ModuleLocator.UI.GetView<BuildZoneView>();

        TargetTransform = buildZoneView.rectTransform.Find(GuideTargetPath) as RectTransform;
        // A missing button only logs an error and no widget is created.
        if (TargetTransform == null)
        {
            Log.Error("in MissionClaimWeakGuideModule,can not find the targetTransform where it is:" + GuideTargetPath);
            return;
        }

        bWidgetLoading = true;
        CreateGuideWidget(buildZoneView, TextID).Forget();
    }
}
