/*
 * Binds one item slot's background, icon, count, name and click button. Clicks are forwarded to
 * the assignable OnClickEvent callback. Clear drops that callback, so after it clicks do nothing
 * until a new one is set.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemWidget : IMemory
{
    public Image Background;
    public Image Icon;
    public TextMeshProUGUI Count;
    public TextMeshProUGUI ItemName;

    private Button _btnClick;
    public System.Action OnClickEvent;

    /// <summary>
    /// Call once per slot, because each call adds another click listener.
    /// </summary>
    public void BindScriptComponent(RectTransform rectTransform)
    {
        Background = rectTransform.Find("m_imgBackground").GetComponent<Image>();
        Icon = rectTransform.Find("m_imgIcon").GetComponent<Image>();
        Count = rectTransform.Find("m_textCount").GetComponent<TextMeshProUGUI>();
        ItemName = rectTransform.Find("m_textItemName").GetComponent<TextMeshProUGUI>();
        _btnClick = rectTransform.Find("m_btnClick").GetComponent<Button>();
        _btnClick.onClick.AddListener(OnBtnClick);
    }

    private void OnBtnClick()
    {
        OnClickEvent?.Invoke();
    }

    public void Clear()
    {
        OnClickEvent = null;
    }
}
