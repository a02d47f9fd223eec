/*
 * Keeps an icon bubble, with optional text, on a followed transform's world position during each
 * late update while enabled. The caller supplies the spawn handle, target and content through one
 * of the setter methods, and the handle is discarded when the object is destroyed. There is no
 * timeout: the bubble stays until it is disabled or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AlkaidEngine;
using AlkaidEngine.Utility;

public class HoverBubbleWidget : MonoBehaviour
{
    private SpawnHandle _resHandle;
    private Image _image;
    private TextMeshProUGUI _textContent;
    private Transform _followTransform;

    void Awake()
    {
        _image = transform.Find("m_imgIcon").GetComponent<Image>();
        // The text child is optional; when it is absent, the text overload skips setting text.
        Transform trans = transform.Find("m_textContent");
        if (trans != null)
        {
            _textContent = trans.GetComponent<TextMeshProUGUI>();
        }
    }

    void OnEnable()
    {
        MonoEventDriver.AddLateUpdateListener(OnLaterUpdate);
    }

    void OnDisable()
    {
        if (ModuleLocator.Base != null)
        {
            MonoEventDriver.RemoveLateUpdateListener(OnLaterUpdate);
        }
    }

    public void SetBubbleContent(SpawnHandle resHandle, Transform followTransform, GameConfig.DialogBubbleTriggerType type, object userData = null)
    {
        _resHandle = resHandle;
        _followTransform = followTransform;
        // Only WaitingFacility sets an icon, and it then requires userData to be the sprite path
        // string.
        if (type == GameConfig.DialogBubbleTriggerType.WaitingFacility)
        {
            _image.SetSprite((string)userData);
        }
    }

    /// <summary>
    /// A call with exactly three arguments binds to this overload, not the one with an optional
    /// text, so it never touches the text.
    /// </summary>
    public void SetWarningBubbleContent(SpawnHandle resHandle, Transform followTransform, string iconPath)
    {
        _resHandle = resHandle;
        _followTransform = followTransform;
        _image.SetSprite(iconPath);
    }

    /// <summary>
    /// Reached only when text is passed; the text is written only if the text child exists.
    /// </summary>
    public void SetWarningBubbleContent(SpawnHandle resHandle, Transform followTransform, string iconPath, string text = "")
    {
        _resHandle = resHandle;
        _followTransform = followTransform;
        _image.SetSprite(iconPath);
        if (_textContent != null)
        {
            _textContent.text = text;
        }
    }

    void OnDestroy()
    {
        _resHandle.Discard();
    }

    /// <summary>
    /// If the target is null or destroyed, the bubble stays at its last position.
    /// </summary>
    private void OnLaterUpdate()
    {
        if (_followTransform != null)
        {
            transform.position = _followTransform.position;
        }
    }
}
