/*
 * Drives the beginner-guide dialogue bubble. The caller passes a GuideUIStyle as UserData, and
 * OnRefresh copies its text and lays out the bubble for the chosen quadrant. OnRefresh then either
 * cuts a hole in the mask over the target widget or falls back to a plain tap-to-close dialogue. A
 * click through the hole or on the close button closes the view and completes the current guide
 * step in the guide system. While the view is open, OnUpdate keeps the ring over the target as it
 * moves.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings a caller builds and passes as UserData to GuideDialogueView. Left at their
/// defaults, they give bubble quadrant 1, a finger and no click-anywhere.
/// </summary>
public class GuideUIStyle
{
    public string DialogContent;
    /// <summary>
    /// The bubble quadrant, 1 to 4. Any other value matches no case in the style switches, so the
    /// earlier layout stays as it was.
    /// </summary>
    public int DialogueStyle = 1;
    /// <summary>
    /// When set, this must be a RectTransform, because it becomes the target for the hole, the ring
    /// and the pass-through image.
    /// </summary>
    public Transform TargetTransform;
    /// <summary>
    /// Read only when no TargetTransform is set.
    /// </summary>
    public bool NeedFinger = true;
    /// <summary>
    /// Copied to the pass-through image's bClickAnyWhere, and only when a target exists.
    /// </summary>
    public bool IsAnywhereToNext = false;
}

/// <summary>
/// 新手引导引导对话框的视图。
/// 类名：GuideDialogueView
/// 包含的UI组件：_btnTaptoClose、_imgIcon、_textContent等。
/// 主要方法：绑定脚本组件、刷新UI数据、处理更新等。
/// 使用场景：用于在新手引导过程中显示对话框。
/// </summary>
[View(UILayer.Tips, "UP_GuideDialogueView", true, 10)]
public class GuideDialogueView : UIView
{
    private GuideUIStyle _guideUIStyle;
    private Button _btnTaptoClose;
    private Image _imgIcon;
    private Image _imgTextBg;
    private UIHollowMask _hollowMask;
    private UIPassEventImage _passEventImage;
    private TextMeshProUGUI _textContent;
    private Transform _tfFinger;
    protected Transform _tfRing;
    private HorizontalLayoutGroup _hlayDialogue;
    private RectTransform _rectIcon;
    private TextMeshProUGUI _textName;
    private RectTransform _rectDialogueContent;
    private RectTransform _rectUp;
    private RectTransform _rectDown;

    public override void BindScriptComponent()
    {
        _btnTaptoClose = FindChildComponent<Button>("m_btnTaptoClose");
        _hlayDialogue = FindChildComponent<HorizontalLayoutGroup>("m_hlayDialogue");
        _rectIcon = FindChildComponent<RectTransform>("m_hlayDialogue/m_rectIcon");
        _imgIcon = FindChildComponent<Image>("m_hlayDialogue/m_rectIcon/m_imgIcon");
        _textName = FindChildComponent<TextMeshProUGUI>("m_hlayDialogue/m_rectIcon/m_imgIcon/img_NameBg/m_textName");
        _rectDialogueContent =
            FindChildComponent<RectTransform>("m_hlayDialogue/m_rectDialogueContent");
        _imgTextBg = FindChildComponent<Image>("m_hlayDialogue/m_rectDialogueContent/m_imgTextBg");
        _textContent =
            FindChildComponent<TextMeshProUGUI>("m_hlayDialogue/m_rectDialogueContent/m_textContent");
        _tfFinger = FindChild("m_tfFinger");
        _tfRing = FindChild("m_tfRing");
        _rectUp = FindChildComponent<RectTransform>("m_rectUp");
        _rectDown = FindChildComponent<RectTransform>("m_rectDown");
        _hollowMask = FindChildComponent<UIHollowMask>("m_hollowMask");
        _passEventImage = FindChildComponent<UIPassEventImage>("m_hollowMask/m_passEventImage");
        // The virtual GuideStepFinish is bound here, so a subclass override is what handles clicks
        // that pass through the mask.
        _passEventImage.OnClickAction = GuideStepFinish;
        _btnTaptoClose.onClick.AddListener(Click_TaptoClose);
    }

    public override void OnRefresh()
    {
        _guideUIStyle = (GuideUIStyle) UserData;
        _textContent.text = _guideUIStyle.DialogContent;
        SetDialogueWidgetStyle(_guideUIStyle.DialogueStyle);
        // Unity's bool conversion treats a destroyed target the same as no target.
        if (_guideUIStyle.TargetTransform)
        {
            RectTransform targetRect = _guideUIStyle.TargetTransform as RectTransform;
            _hollowMask.HoleEnabled = true;
            _hollowMask.TargetTransform = targetRect;
            _tfRing.transform.position = targetRect.position;
            _passEventImage.TargetTransform = targetRect;
            _passEventImage.bClickAnyWhere = _guideUIStyle.IsAnywhereToNext;
            // With a target, the hole and ring guide the player, so the finger and close button
            // are hidden and the step ends through the pass-through image.
            _tfFinger.gameObject.SetActive(false);
            _btnTaptoClose.gameObject.SetActive(false);
        }
        else
        {
            // Without a target, there is no hole or ring, and the player dismisses the dialogue
            // with the close button.
            _hollowMask.gameObject.SetActive(false);
            _tfRing.gameObject.SetActive(false);
            _btnTaptoClose.gameObject.SetActive(true);
            _tfFinger.gameObject.SetActive(_guideUIStyle.NeedFinger);
        }
    }

    public override void OnUpdate()
    {
        // Moves the ring onto the target every frame, so it follows a target that moves.
        if (_guideUIStyle.TargetTransform != null)
        {
            _tfRing.transform.position = _guideUIStyle.TargetTransform.position;
        }
    }

    protected virtual void GuideStepFinish()
    {
        Close();
        GameSystemLocator.GuideSystem.CompleteCurGuideStep();
    }

    /// <summary>
    /// 点击关闭
    /// </summary>
    private void Click_TaptoClose()
    {
        Close();
        GameSystemLocator.GuideSystem.CompleteCurGuideStep();
    }
    
    /// <summary>
    /// 初始化指引气泡UI的位置与风格
    /// </summary>
    /// <param name="quadrantIndex">第几象限气泡框</param>
    private void SetDialogueWidgetStyle(int quadrantIndex)
    {
        // The icon style runs after the position style and sets only the horizontal bubble scale,
        // so the vertical flip from quadrants 3 and 4 is kept.
        SetDialoguePositionStyle(quadrantIndex);
        SetDialogueWidgetIconStyle(quadrantIndex);
    }
    
    private void SetDialoguePositionStyle(int quadrantIndex)
    {
        HorizontalLayoutGroup hlayout = _hlayDialogue.GetComponent<HorizontalLayoutGroup>();
        switch (quadrantIndex)
        {
            case 1:
            case 2:
                // Quadrants 1 and 2 place the bubble at the lower anchor. Quadrants 3 and 4 place
                // it at the upper anchor and flip the background vertically.
                _hlayDialogue.transform.localPosition = _rectDown.localPosition;
                hlayout.childAlignment = TextAnchor.LowerCenter;
                _imgTextBg.transform.localScale = new Vector3(1, 1, 1);
                break;
            case 3:
            case 4:
                _hlayDialogue.transform.localPosition = _rectUp.localPosition;
                hlayout.childAlignment = TextAnchor.UpperCenter;
                _imgTextBg.transform.localScale = new Vector3(1, -1, 1);
                break;
        }
    }
    
    private void SetDialogueWidgetIconStyle(int quadrantIndex)
    {
        switch (quadrantIndex)
        {
            case 1:
            case 4:
                // Sibling order sets the icon's side in the horizontal layout. For quadrants 1 and
                // 4 the icon comes first; for quadrants 2 and 3 it comes last and the background
                // is mirrored horizontally.
                _rectIcon.transform.SetAsFirstSibling();
                _imgTextBg.transform.localScale = new Vector3(1, _imgTextBg.transform.localScale.y, 1);
                break;
            case 2:
            case 3:
                _rectIcon.transform.SetAsLastSibling();
                _imgTextBg.transform.localScale = new Vector3(-1, _imgTextBg.transform.localScale.y, 1);
                break;
        }
    }
}
