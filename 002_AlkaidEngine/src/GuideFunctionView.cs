/*
 * Shows a guide step that points at one UI element, using a masked hole over the target, a ring,
 * an arrow and a text bubble. OnRefresh unpacks userDatas (text, target RectTransform, arrow
 * style, bubble offset type). It then positions the arrow and bubble and aims the hole and ring at
 * the target. OnUpdate repeats the placement every frame, so everything follows a target that
 * moves. Clicking through the hole closes the view and completes the current guide step.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Tips, "UP_GuideFunctionView", false, 10)]
internal class GuideFunctionView : UIView
{
    private Image _imgTextBG;
    private TextMeshProUGUI _textLog;
    private UIHollowMask _hollowMask;
    private UIPassEventImage _passEventImage;
    private Transform _tfRing;
    private RectTransform _rectArrow;
    /// <summary>
    /// The arrow placement style, 1 to 4, kept so the per-frame repositioning can reuse it.
    /// </summary>
    private int _arrowStyle = 1;
    //文本框偏移：1左边，2右边
    private int _imgTextBGOffsetType = 1;
    private Image _imgGuideArror;

    public override void BindScriptComponent()
    {
        _imgTextBG = FindChildComponent<Image>("m_imgTextBG");
        _textLog = FindChildComponent<TextMeshProUGUI>("m_imgTextBG/m_textLog");
        _hollowMask = FindChildComponent<UIHollowMask>("m_hollowMask");
        _tfRing = FindChild("m_tfRing");
        // Turned on once at bind time, so every guide step shown by this view cuts a hole.
        _hollowMask.HoleEnabled = true;
        _rectArrow = FindChildComponent<RectTransform>("m_rectArrow");
        _imgGuideArror = FindChildComponent<Image>("m_rectArrow/m_imgGuideArror");
        _passEventImage = FindChildComponent<UIPassEventImage>("m_hollowMask/m_passEventImage");
        _passEventImage.OnClickAction = GuideStepFinish;
    }

    public override void OnRefresh()
    {
        // Expects at least four entries in this order: text, target, arrow style and offset type.
        // A shorter array or a wrong type throws on the casts.
        object[] datas = userDatas;
        _textLog.text = (string) datas[0];
        RectTransform rectTransform = (RectTransform) datas[1];
        _arrowStyle = (int) datas[2];
        _imgTextBGOffsetType = (int)datas[3];
        SetArrowStyle(rectTransform, _arrowStyle,_imgTextBGOffsetType);
        _hollowMask.TargetTransform = rectTransform;
        _passEventImage.TargetTransform = rectTransform;
        _tfRing.transform.position = rectTransform.position;
    }

    public override void OnUpdate()
    {
        // Depends on OnRefresh having already set the mask target, and reuses the stored arrow
        // style.
        SetArrowStyle(_hollowMask.TargetTransform, _arrowStyle,1);
        _tfRing.transform.position = _hollowMask.TargetTransform.position;
    }

    public void GuideStepFinish()
    {
        Log.Info("GuideStepFinish");
        Close();
        GameSystemLocator.GuideSystem.CompleteCurGuideStep();
    }

    private void SetArrowStyle(RectTransform targetTransform, int style,int textBGOffsetType = 1)
    {
        // Each style sets the arrow pivot to a corner, moves the arrow from the target's centre to
        // its top or bottom edge, and places the bubble next to the arrow. Any other style value
        // moves nothing.
        switch (style)
        {
            case 1:
                // Style 1 uses a top-right pivot and shifts the arrow down by half the target's
                // height, so the arrow hangs below the target and extends to the left.
                _rectArrow.pivot = new Vector2(1, 1);
                _rectArrow.position = targetTransform.position;
                _imgGuideArror.transform.localScale = Vector3.one;
                _rectArrow.localPosition -= new Vector3(0, targetTransform.sizeDelta.y / 2);
                _imgTextBG.rectTransform.pivot = new Vector2(1, 0.5f);
                // Example with offset type 1, an arrow 100 high and the arrow at local y -50: the
                // bubble's right edge ends up at x -150 and its centre at y -150.
                _imgTextBG.transform.localPosition =
                    new Vector3(GetTextBgOffset(_imgTextBGOffsetType), _rectArrow.localPosition.y - _rectArrow.sizeDelta.y, 0);
                break;
            case 2:
                _rectArrow.pivot = new Vector2(0, 1);
                _rectArrow.position = targetTransform.position;
                // Style 2 starts from the target's bottom-left corner and mirrors the arrow
                // horizontally. Here the bubble drops by only half the arrow height.
                _rectArrow.localPosition -= new Vector3(targetTransform.sizeDelta.x / 2, targetTransform.sizeDelta.y / 2);
                _imgGuideArror.transform.localScale = new Vector3(-1, 1, 1);
                _imgTextBG.rectTransform.pivot = new Vector2(1, 0.5f);
                _imgTextBG.transform.localPosition =
                    new Vector3(GetTextBgOffset(_imgTextBGOffsetType), _rectArrow.localPosition.y - _rectArrow.sizeDelta.y / 2, 0);
                break;
            case 3:
                // Style 3 uses the arrow scale without mirroring.
                _rectArrow.pivot = new Vector2(0, 0);
                _imgGuideArror.transform.localScale = Vector3.one;
                _rectArrow.position = targetTransform.position;
                // Styles 3 and 4 place the arrow above the target. The bubble uses a left-edge
                // pivot and rises by half the arrow height.
                _rectArrow.localPosition += new Vector3(0, targetTransform.sizeDelta.y / 2);
                _imgTextBG.rectTransform.pivot = new Vector2(0, 0.5f);
                _imgTextBG.transform.localPosition =
                    new Vector3(GetTextBgOffset(_imgTextBGOffsetType), _rectArrow.localPosition.y + _rectArrow.sizeDelta.y / 2, 0);
                break;
            case 4:
                _rectArrow.pivot = new Vector2(1, 0);
                _rectArrow.position = targetTransform.position;
                _rectArrow.localPosition += new Vector3(0, targetTransform.sizeDelta.y / 2);
                // Style 4 flips the arrow vertically instead of mirroring it.
                _imgGuideArror.transform.localScale = new Vector3(1, -1, 1);
                _imgTextBG.rectTransform.pivot = new Vector2(0, 0.5f);
                _imgTextBG.transform.localPosition =
                    new Vector3(GetTextBgOffset(_imgTextBGOffsetType), _rectArrow.localPosition.y + _rectArrow.sizeDelta.y / 2, 0);
                break;
        }
    }

    /// <summary>
    /// Maps offset type 1 to -150 (left) and type 2 to 150 (right). Any other value gives 0, which
    /// centres the bubble horizontally.
    /// </summary>
    private float GetTextBgOffset(int textBGOffsetType)
    {
        switch (textBGOffsetType)
        {
            case 1:
                return -150;
            case 2:
                return 150;
        }
        return 0;
    }
}
