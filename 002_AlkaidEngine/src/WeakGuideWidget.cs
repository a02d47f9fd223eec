/*
 * Places a guide overlay on a target RectTransform. SetGuideContent stores the target and text,
 * then CalculateLayout sizes the frame around the target and puts a finger image to its left.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeakGuideWidget : UIWidget
{
    private Image _imgFrame;
    private Image _imgFinger;
    private Image _imgTextBg;
    private TextMeshProUGUI _textContent;

    private RectTransform _targetTransform;


    public override void BindScriptComponent()
    {
        _imgFrame = FindChildComponent<Image>("m_imgFrame");
        _imgFinger = FindChildComponent<Image>("m_imgFinger");
        _imgTextBg = FindChildComponent<Image>("m_imgTextBg");
        _textContent = FindChildComponent<TextMeshProUGUI>("m_imgTextBg/m_textContent");
    }

    public void SetGuideContent(RectTransform targetRect,string content)
    {
        _targetTransform = targetRect;
        _textContent.text = content;
        CalculateLayout();
    }

    public override void OnUpdate()
    {
    }

    private void CalculateLayout()
    {
        // The frame is the target size plus 35 in width and 20 in height, e.g. a 200x80 target
        // gives a 235x100 frame.
        _imgFrame.rectTransform.sizeDelta = new Vector2(_targetTransform.rect.width+35,_targetTransform.rect.height+20);
        _imgFinger.rectTransform.anchoredPosition = Vector2.zero;
        rectTransform.position = _targetTransform.position;
        // The finger is reset to its anchor, then shifted left by half the target width, plus 35,
        // plus half its own width, e.g. 100 + 35 + 30 = 165 for a 200-wide target and a 60-wide
        // finger.
        _imgFinger.rectTransform.localPosition = _imgFinger.rectTransform.localPosition - new Vector3(_targetTransform.rect.width/2 + 35 + _imgFinger.rectTransform.rect.width/2, 0, 0);
    }

}
