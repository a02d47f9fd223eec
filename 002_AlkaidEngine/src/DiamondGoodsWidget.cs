/*
 * Presents one shop entry: its item icon, its quantity, and either the pay price or, when the
 * player already holds some of the item, the held count with a use label. Init stores the shop
 * config and refreshes the display. A click opens DisablePurchaseView and then asks the shop
 * system to buy the entry.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DiamondGoodsWidget:UIWidget
{
    /// <summary>
    /// Taken from the shop entry's GoodsId and used both for the item table lookup and for the
    /// player's inventory count.
    /// </summary>
    private int _itemID;
    private ShopConfig _shopConfig;
    private Image _imgGoodsIcon;
    private TextMeshProUGUI _textValue;
    private Button _btnClick;
    private TextMeshProUGUI _textPrice;
    private TextMeshProUGUI _textUse;
    private TextMeshProUGUI _textNumber;
    private GameObject _specialOffer;
    private TextMeshProUGUI _textSpecialOffer;

    public override void BindScriptComponent()
    {
        // 获取组件
        this._imgGoodsIcon = FindChildComponent<Image>($"m_imgGoodsIcon");
        this._textValue = FindChildComponent<TextMeshProUGUI>($"GoodsQuantity/m_textValue");
        this._btnClick = FindChildComponent<Button>($"m_btnClick");
        this._textPrice = FindChildComponent<TextMeshProUGUI>($"m_btnClick/m_textPrice");
        this._textUse = FindChildComponent<TextMeshProUGUI>($"m_btnClick/m_textUse");
        this._textNumber = FindChildComponent<TextMeshProUGUI>($"m_textNumber");
        // Looked up as a plain GameObject through the transform, since no component type is
        // needed.
        this._specialOffer = this.rectTransform.Find("SpecialOffer").gameObject;
        this._textSpecialOffer = FindChildComponent<TextMeshProUGUI>("SpecialOffer/m_textSpecialOffer");
        // 绑定事件回调
        this._btnClick.onClick.AddListener(OnClick);
    }

    public void Init(ShopConfig shopConfig)
    {
        this._itemID = shopConfig.GoodsId;
        this._shopConfig = shopConfig;
        RefreshGoods();
    }

    private void RefreshGoods()
    {
        var itemTableData = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(this._itemID);
        _imgGoodsIcon.SetSprite(itemTableData.Icon);
        _textValue.text = _shopConfig.GoodsQuantity.ToString();
        _textPrice.text = GameSystemLocator.ShopSystem.GetGoodsPayPrice(_shopConfig);
        // A positive count swaps the price for the count and the use label, so 3 held shows "x3";
        // a count of zero or less shows only the price.
        if (GameSystemLocator.PlayerSystem.GetItemCount(_itemID) > 0)
        {
            _textNumber.gameObject.SetActive(true);
            _textNumber.text = $"x{GameSystemLocator.PlayerSystem.GetItemCount(_itemID)}";
            _textUse.gameObject.SetActive(true);
            _textPrice.gameObject.SetActive(false);
        }
        else
        {
            _textNumber.gameObject.SetActive(false);
            _textUse.gameObject.SetActive(false);
            _textPrice.gameObject.SetActive(true);
        }
    }

    private void OnClick()
    {
        // The view is opened before the purchase call, so it is already up when the shop system
        // handles the purchase.
        ModuleLocator.UI.ShowUI<DisablePurchaseView>();
        GameSystemLocator.ShopSystem.BuyGoodsItem(_shopConfig);
    }
}
