/*
 * One diamond tile in the shortage popup: shows the icon, the quantity it gives and its pay price,
 * or the owned count and a use label when the player owns the goods. Init must run after binding
 * to draw it. The tile registers no events, so it is drawn only at Init. A click calls
 * BuyGoodsItem directly in either state, without a detail popup.
 */
using AlkaidEngine;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class ShortDiamondGoodsWidget : UIWidget
{
    int _itemID;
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
        _imgGoodsIcon = FindChildComponent<Image>("m_imgGoodsIcon");
        _textValue = FindChildComponent<TextMeshProUGUI>("GoodsQuantity/m_textValue");
        _btnClick = FindChildComponent<Button>("m_btnClick");
        _textPrice = FindChildComponent<TextMeshProUGUI>("m_btnClick/m_textPrice");
        _textUse = FindChildComponent<TextMeshProUGUI>("m_btnClick/m_textUse");
        _textNumber = FindChildComponent<TextMeshProUGUI>("m_textNumber");
        _specialOffer = rectTransform.Find("SpecialOffer").gameObject;
        _textSpecialOffer = FindChildComponent<TextMeshProUGUI>("SpecialOffer/m_textSpecialOffer");

        _btnClick.onClick.AddListener(OnClick);
    }

    public void Init(ShopConfig shopConfig)
    {
        _itemID = shopConfig.GoodsId;
        _shopConfig = shopConfig;
        RefreshGoods();
    }

    private void RefreshGoods()
    {
        ItemConfig itemConfig = Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(_itemID);
        _imgGoodsIcon.SetSprite(itemConfig.Icon);
        // Shows the configured GoodsQuantity, not a reward computed by the shop system.
        _textValue.text = _shopConfig.GoodsQuantity.ToString();
        _textPrice.text = GameSystemLocator.ShopSystem.GetGoodsPayPrice(_shopConfig);
        // Owning one or more hides the price and shows the count, e.g. "x2", with the use label.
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
        GameSystemLocator.ShopSystem.BuyGoodsItem(_shopConfig);
    }
}
