/*
 * Shared state and helpers for non-blocking hint widgets. Subclasses pick a target RectTransform
 * inside a view, set bWidgetLoading and start CreateGuideWidget, which loads the widget, points it
 * at the target and parents it to the view. IsGuideInProgress tells whether that widget still
 * exists, and DestroyWidget removes it.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public abstract class WeakGuideModule
{
    protected string GuideTargetPath;
    protected string GuideWidgetFileName;
    protected WeakGuideModuleType ModuleType;
    protected RectTransform TargetTransform;
    protected int MapID;
    protected int NeighborhoodUnlockLevel;
    protected WeakGuideWidget GuideWidgetInst;
    protected bool bWidgetLoading = false;
    protected int MINNeighborhoodUnlockLevel = 2;

    protected string TextID;
    public abstract void TryStartGuide();
    protected abstract bool CanStartGuide();

    /// <summary>
    /// A widget whose rectTransform is gone counts as not in progress, so the caller can create a
    /// new one.
    /// </summary>
    protected bool IsGuideInProgress()
    {
        if (GuideWidgetInst == null)
        {
            return false;
        }
        //weakGuideWidget可能已经关闭,rectTransform就不存在了
        if (GuideWidgetInst.rectTransform == null)
        {
            return false;
        }

        return true;
    }

    protected void DestroyWidget()
    {
        if (GuideWidgetInst != null)
        {
            Object.Destroy(GuideWidgetInst.gameObject);
            GuideWidgetInst = null;
        }
    }

    /// <summary>
    /// Callers set bWidgetLoading before starting this; the flag is cleared only after the widget
    /// is placed.
    /// </summary>
    protected async UniTaskVoid CreateGuideWidget(UIView view, string textID)
    {
        await UniTask.DelayFrame(1);
        GuideWidgetInst = await view.CreateWidgetByPathAsync<WeakGuideWidget>(TargetTransform, GuideWidgetFileName, true);
        GuideWidgetInst.SetGuideContent(TargetTransform, ModuleLocator.Localization.GetString(textID));
        // Reparented to the view's root after creation with scale reset to one, while
        // SetGuideContent has already been given the target.
        GuideWidgetInst.rectTransform.SetParent(view.rectTransform);
        GuideWidgetInst.rectTransform.localScale = Vector3.one;
        // Hidden when the target is inactive, so the hint is not shown over a hidden button.
        GuideWidgetInst.gameObject.SetActive(TargetTransform.gameObject.activeInHierarchy);
        bWidgetLoading = false;
    }
}
