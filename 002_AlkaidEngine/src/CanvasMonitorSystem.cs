/*
 * Finds the canvas tagged ProgressCircleCanvas on Init and hides it with alpha 0 while a new level
 * is being built. It shows the canvas again with alpha 1 when the build completes.
 */
using AlkaidEngine;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class CanvasMonitorSystem : GameSystem
{
    private Transform _progressCircleCanvasTransform;
    private CanvasGroup _progressCircleCanvasGroup;

    public Transform ProgressRootCanvasTransform => _progressCircleCanvasTransform;
    
    public override void Init()
    {
        // FindWithTag returns null when nothing has the tag, so the tagged object with a
        // CanvasGroup must exist before Init.
        _progressCircleCanvasGroup = GameObject.FindWithTag("ProgressCircleCanvas").GetComponent<CanvasGroup>();
        _progressCircleCanvasTransform = _progressCircleCanvasGroup.transform;
        GameEvent.AddEventListener(HospitalEvent.BuildNewLevelBegin, OnBuildNewLevelBegin);
        GameEvent.AddEventListener(HospitalEvent.BuildNewLevelComplete, OnBuildNewLevelComplete);
    }

    private void OnCameraMoveInFarLayer(bool isMoving)
    {
        if (isMoving)
        {
            // Alpha changes only visibility. Whether the group blocks raycasts or can be
            // interacted with is left unchanged.
            _progressCircleCanvasGroup.alpha = 0;
        }
        else
        {
            _progressCircleCanvasGroup.alpha = 1;
        }
    }

    private void OnBuildNewLevelBegin()
    {
        _progressCircleCanvasGroup.alpha = 0;
    }

    private void OnBuildNewLevelComplete()
    {
        _progressCircleCanvasGroup.alpha = 1;
    }
}
