/*
 * Plain holder for one small bubble's object, text, images and DOTween animation components.
 * ActivateDoTween restarts every animation, and SetActive passes _visible by reference to the
 * extension call.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class SmallBubble
{
    public GameObject go;
    public ABSAnimationComponent[] _doTweenComponent;
    public TextMeshProUGUI _textNumber;
    public Image _imgCauseIcon;
    public Image _imgEmoji;
    public bool _visible = true;
    public void ActivateDoTween()
    {
        foreach (var item in _doTweenComponent)
        {
            item.DORestart();
        }
    }

    public void SetActive(bool active)
    {
        go.SetActive(active, ref _visible);
    }
}
