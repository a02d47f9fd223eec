/*
 * Shows a text bubble that tracks a world-space transform on screen and hands itself back through
 * its spawn handle once the target is gone or the display time runs out. Enabling resets the timer
 * and subscribes the per-frame positioning to the late-update driver, and disabling unsubscribes.
 * SetBubbleContent must supply the handle, target and camera before the first late update, or that
 * update restores the bubble.
 */
using AlkaidEngine;
using AlkaidEngine.Utility;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CommonBubbleWidget : MonoBehaviour
{
    SpawnHandle _resHandle;
    Transform _followTransform;
    TextMeshProUGUI _textContent;
    float _accumulateTime;
    Camera _mainCamera;

    void Awake()
    {
        _textContent = transform.Find("m_textContent").GetComponent<TextMeshProUGUI>();  
    }

    private void OnEnable()
    {
        _accumulateTime = 0;
        MonoEventDriver.AddLateUpdateListener(OnLaterUpdate);
    }

    private void OnDisable()
    {
        if(ModuleLocator.Base != null)
        {
            MonoEventDriver.RemoveLateUpdateListener(OnLaterUpdate);
        }
    }

    public void SetBubbleContent(SpawnHandle resHandle, Transform followTransform, string textContent)
    {
        _resHandle = resHandle;
        _followTransform = followTransform;
        _textContent.text = textContent;
        _mainCamera = GameSystemLocator.CameraSystem.Camera;
    }

    void OnDestroy()
    {
        _resHandle.Discard();
    }

    void OnLaterUpdate()
    {
        _accumulateTime += GameTime.DeltaTime;
       
        if (_followTransform == null)
        {
            _resHandle.Restore();
            return;
        }

        // The config duration is divided by 1000 before it is compared with the accumulated
        // DeltaTime seconds, so it is in milliseconds; for example, 3000 ends the bubble after 3
        // s.
        if (_followTransform == null || _accumulateTime > Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.OutSideBubbleDuraTime/1000f)
        {
            _resHandle.Restore();
            return;
        }

        Vector3 viewPos = _mainCamera.WorldToViewportPoint(_followTransform.transform.position);
        Vector3 screenPos = _mainCamera.ViewportToScreenPoint(viewPos);
        
        Vector2 positionPoint;
        // Converts screen pixels to an offset from screen centre; for example, a point at x 1500
        // on a 1920-wide screen gives 1500 - 960 = 540.
        positionPoint.x = (screenPos.x - (Screen.width * 0.5f));
        positionPoint.y = (screenPos.y - (Screen.height * 0.5f));
        this.transform.localPosition = positionPoint;
    }
}
