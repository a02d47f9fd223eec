/*
 * Shows a popup about lacking a currency and offers a jump to the shop. OnRefresh reads the
 * required cost and the item id from UserDatas, then fills in the diamond or the cash version of
 * the title, icon, description and missing amount. The GO button closes the popup and opens
 * ShopView scrolled to the shelf that sells the missing currency.
 */
using AlkaidEngine;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

[View(UILayer.Popup, "UP_ItemShortfallView")]
public class ItemShortfallView : UIView
{
    int cost;
    int itemId;
    Button _btnTapToClose;
    TextMeshProUGUI _textTitle;
    Image _imgIcon;
    TextMeshProUGUI _textCount;
    TextMeshProUGUI _textDesc;
    Button _btnGO;

    public override void BindScriptComponent()
    {
        _btnTapToClose = FindChildComponent<Button>("m_btnTapToClose");
        _textTitle = FindChildComponent<TextMeshProUGUI>("m_textTitle");
        _imgIcon = FindChildComponent<Image>("m_hlayRewardInfo/m_imgIcon");
        _textCount = FindChildComponent<TextMeshProUGUI>("m_hlayRewardInfo/m_textCount");
        _textDesc = FindChildComponent<TextMeshProUGUI>("m_textDesc");
        _btnGO = FindChildComponent<Button>("m_btnGO");
        _btnTapToClose.onClick.AddListener(OnCloseBtn);
        _btnGO.onClick.AddListener(OnClickGO);
    }

    public override void OnRefresh()
    {
        // UserDatas must hold the cost at index 0 and the item id at index 1, both boxed ints.
        cost = (int)UserDatas[0];
        itemId = (int)UserDatas[1];
        if (itemId == (int)CurrencyType.Diamond)
        {
            RefreshDiamondShortfall();
        }
        else
        {
            // Any id other than Diamond takes the cash path, which counts Gold.
            RefreshCashShortfall();
        }
    }

    #region Refresh

    private void RefreshDiamondShortfall()
    {
        _textTitle.text = ModuleLocator.Localization.GetString("1701006", "Diamond");
        _imgIcon.SetSprite(Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(itemId).Icon);
        _textDesc.text = ModuleLocator.Localization.GetString("1701008", "Diamond");
        long count = GameSystemLocator.PlayerSystem.GetItemCount((int)CurrencyType.Diamond);
        // Shows how much is missing, e.g. cost 500 with 120 owned shows 380.
        _textCount.text = (cost - count).ToCurrencyString();
    }

    private void RefreshCashShortfall()
    {
        _textTitle.text = ModuleLocator.Localization.GetString("1701006", "Cash");
        _imgIcon.SetSprite(Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(itemId).Icon);
        _textDesc.text = ModuleLocator.Localization.GetString("1701008", "Cash");
        long count = GameSystemLocator.PlayerSystem.GetItemCount((int)CurrencyType.Gold);
        // Uses the Gold count even though itemId may be some other id.
        _textCount.text = (cost - count).ToCurrencyString();
    }

    private void OnClickGO()
    {
        // Closes this popup before opening the shop; Cash opens it at the money shelf and every
        // other id at the diamond shelf.
        OnCloseBtn();
        if (itemId == (int)CurrencyType.Gold)
            ModuleLocator.UI.ShowUI<ShopView>((int)ShoppingScrollIndex.MoneyShelf);
        else 
            ModuleLocator.UI.ShowUI<ShopView>((int)ShoppingScrollIndex.DiamondShelf);
    }

    private void OnCloseBtn()
    {
        Close();
    }

    #endregion
}
