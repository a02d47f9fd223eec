/*
 * Slides a panel sideways to reveal or hide an upgrade-effect text. The button toggles it between
 * its resting x and 622 units to the right with half-second tweens, and SetEffectActive shows the
 * panel already sliding open.
 */
using AlkaidEngine;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ZoneUpgradeEffectWidget : UIWidget
{
    private float _initLocalX;
    private float _endLocalX;
    private bool _isOpen;
    private TextMeshProUGUI _textEffect;
    private Button _btnCheckUpgradeEffect;

    public override void BindScriptComponent()
    {
        _textEffect = FindChildComponent<TextMeshProUGUI>("m_textEffect");
        _btnCheckUpgradeEffect = FindChildComponent<Button>("m_btnCheckUpgradeEffect");
        _btnCheckUpgradeEffect.onClick.AddListener(OnClick_btnCheckUpgradeEffectBtn);
    }

    public override void BindMemberProperty()
    {
        // The resting x is captured once here, so the widget must sit in its closed position at
        // binding time.
        _initLocalX = rectTransform.localPosition.x;
        _endLocalX = _initLocalX + 622;
        _textEffect.text = ModuleLocator.Localization.GetString("9500002", 30);
    }

    #region 事件绑定

    private void OnClick_btnCheckUpgradeEffectBtn()
    {
        if (_isOpen is false)
        {
            _isOpen = true;
            rectTransform.DOLocalMoveX(_endLocalX, 0.5f);
        }
        else
        {
            _isOpen = false;
            rectTransform.DOLocalMoveX(_initLocalX, 0.5f);
        }
    }

    #endregion

    public void SetEffectActive()
    {
        // Setting _isOpen makes the next button tap slide the panel back to the resting x.
        _isOpen = true;
        gameObject.SetActive(true);
        gameObject.transform.DOLocalMoveX(_endLocalX, 0.5f);
    }
}
