/*
 * Main shop popup with a vertical scroll of four shelves and a currency bar. BindScriptComponent
 * finds the scroll view and creates the currency widget; BindMemberProperty then creates the
 * offline, study-queue, money and diamond shelves under the scroll content. An optional shelf
 * index in UserDatas, or a later OnScrollMove event, scrolls to that shelf. Each refresh also
 * refreshes the currency widget.
 */
using AlkaidEngine;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_ShopView", true)]
public class ShopView : UIView
{
    CurrencyWidget _currencyWidget;
    Button _btnClose;
    GameObject _content;

    OffLineShelfWidget _offLineShelf;
    StudyQueueShelfWidget _studyQueueShelf;
    MoneyShelfWidget _moneyShelf;
    DiamondShelfWidget _diamondShelf;
    ScrollRect _scrollRect;

    public override void BindScriptComponent()
    {
        _content = rectTransform.Find("ShelvesView/Viewport/Content").gameObject;
        _btnClose = FindChildComponent<Button>("ShopTitle/m_btnClose");
        _scrollRect = FindChildComponent<ScrollRect>("ShelvesView");

        _btnClose.onClick.AddListener(OnClickClose);
        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget", true);
    }

    public override void BindMemberProperty()
    {
        // The shelves are created in this order under the content.
        _offLineShelf = CreateWidget<OffLineShelfWidget>(_content.transform, "OffLineShelf", true);
        _studyQueueShelf = CreateWidget<StudyQueueShelfWidget>(_content.transform, "StudyQueueShelf", true);
        _moneyShelf = CreateWidget<MoneyShelfWidget>(_content.transform, "MoneyShelf", true);
        _diamondShelf = CreateWidget<DiamondShelfWidget>(_content.transform, "DiamondShelf", true);
    }

    public override void RegisterEvent()
    {
        AddUIEvent<int>(ShoppingEvent.OnScrollMove, ScrollToItem);
    }

    public override void OnRefresh()
    {
        if (UserDatas.Length > 0)
        {
            // The first UserData, when given, is a shelf index, as ItemShortfallView passes it.
            ScrollToItem((int)UserDatas[0]);
        }
        _currencyWidget.OnRefresh();
    }

    public void ScrollToItem(int index)
    {
        // Maps the index over the content children to 0..1, e.g. index 2 of 5 children gives 2/4 =
        // 0.5. In Unity's ScrollRect a vertical value of 0 is the bottom and 1 the top.
        float ScrollPosition = (float)index / (_scrollRect.content.childCount - 1);
        _scrollRect.normalizedPosition = new Vector2(0, ScrollPosition);
    }

    private void OnClickClose()
    {
        Close();
    }
}
