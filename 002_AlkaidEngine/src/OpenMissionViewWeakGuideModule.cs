/*
 * Weak hint pointing at the main view's mission button, shown on map 1 when any mission line is
 * completed and no widget is already loading. Once a widget exists, repeated calls leave it
 * untouched; when the conditions fail, the widget is destroyed.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameLogic;
using UnityEngine;

public class OpenMissionViewWeakGuideModule : WeakGuideModule
{
    public OpenMissionViewWeakGuideModule()
    {
        ModuleType = WeakGuideModuleType.OpenMissionView;
        GuideTargetPath = "m_btnMission";
        GuideWidgetFileName = "UP_WeakGuideWidget";
        MapID = 1;
        TextID = "9010000";
    }

    /// <summary>
    /// A widget that is still alive is kept as is, with no retargeting or text refresh.
    /// </summary>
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

        //获取主界面
        GameMainView mainView = ModuleLocator.UI.GetView<GameMainView>();
        if (mainView == null)
        {
            return;
        }
        TargetTransform = mainView.rectTransform.Find(GuideTargetPath) as RectTransform;
        // A missing button only logs an error and creates no widget.
        if (TargetTransform == null)
        {
            Log.Error("in MissionClaimWeakGuideModule,can not find the targetTransform where it is:"+ GuideTargetPath);
            return;
        }

        bWidgetLoading = true;
        CreateGuideWidget(mainView, TextID).Forget();
    }

    /// <summary>
    /// The level lower bound comes from the base class default of 2, because this constructor does
    /// not set it.
    /// </summary>
    protected override bool CanStartGuide()
    {
        PlayerSystem playerSystem = GameSystemLocator.PlayerSystem;
        if (playerSystem.CurMapID != MapID)
        {
            return false;
        }
        if (playerSystem.NeighborhoodUnlockLevel < MINNeighborhoodUnlockLevel)
        {
            return false;
        }
        // Blocks a second load while CreateGuideWidget is still awaiting, so only one widget gets
        // created.
        if (bWidgetLoading)
        {
            return false;
        }
        //避免任务被重用了，没有等到CoolDown时隐藏任务领取按钮
        if (!GameSystemLocator.MissionSystem.HasAnyCompleteMissionLine())
        {
            // Resets the hint text to its constructor value whenever no line is complete.
            TextID = "9010000";
            return false;
        }

        return true;
    }
}
