/*
 * Shows a pooled pop-up message that drifts upward and fades out over a set duration, then returns
 * itself to the object pool. Awake caches the canvas group, two icon images and the text child,
 * and SetNotifyContent fills them in. Enabling the object restarts the timer and subscribes
 * OnUpdate to the engine's update driver. OnUpdate then animates every frame until the duration
 * has passed and unsubscribes.
 */
using AlkaidEngine;
using AlkaidEngine.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 弹窗提示 Widget
/// </summary>
public class PopupNotificationWidget : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _alphaFadeoutCurve;
    
    [SerializeField]
    private AnimationCurve _positionCurve;

    [SerializeField]
    float _duration = 3f;
    
    private CanvasGroup _canvasGroup;
    private Image _imgWarning;
    private Image _imgComplete;
    private TextMeshProUGUI _textNotifyContent;

    private void Awake()
    {
        _canvasGroup = transform.GetComponent<CanvasGroup>();
        _imgWarning = transform.Find("m_imgWarning").GetComponent<Image>();
        _imgComplete = transform.Find("m_imgComplete").GetComponent<Image>();
        _textNotifyContent = transform.Find("m_textNotifyContent").GetComponent<TextMeshProUGUI>();
    }

    public void SetNotifyContent(string content, PopupNotificationType type = PopupNotificationType.Normal)
    {
        _textNotifyContent.text =  content;
        // Normal shows neither icon, while Warning and Complete each show only their own.
        _imgWarning.gameObject.SetActive(type == PopupNotificationType.Warning);
        _imgComplete.gameObject.SetActive(type == PopupNotificationType.Complete);
    }
    
    private float _accumulatedTime;

    private void OnEnable()
    {
        // Resetting here lets a pooled instance play again from the start each time it is
        // re-enabled.
        _accumulatedTime = 0;
        MonoEventDriver.AddUpdateListener(OnUpdate);
    }

    void OnUpdate()
    {
        // This is normalized time: 1.5 s into a 3 s duration gives 0.5, and that value samples
        // both curves.
        float timeSplinePoint = _accumulatedTime / this._duration;
        float positionAdjust = this._positionCurve.Evaluate(timeSplinePoint);
        float alphaAdjust = this._alphaFadeoutCurve.Evaluate(timeSplinePoint);

        // The position curve gives a vertical speed, not an offset, so its value is scaled by this
        // frame's unscaled delta time.
        this.transform.position += Vector3.up * positionAdjust * GameTime.UnscaledDeltaTime;
        this._canvasGroup.alpha = alphaAdjust;
        
        _accumulatedTime += GameTime.DeltaTime;

        if (_accumulatedTime >= this._duration)
        {
            // Unsubscribing first means no further updates run on this object once it is back in
            // the pool.
            MonoEventDriver.RemoveUpdateListener(OnUpdate);
            ModuleLocator.GameObjectPool.Restore(gameObject);
        }
    }
}
