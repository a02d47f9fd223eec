/*
 * One money-shelf tile: shows a goods icon, its single-item money reward, and either the owned
 * count with a use button or the diamond price with a buy button. Init must run after binding to
 * set the config and draw the tile. The tile redraws when an OnItemAdd event names its goods id.
 * Clicking it opens GoodsDetailPurchaseView with the same ShopConfig.
 */
using AlkaidEngine;
using GameBase;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using GameConfig;

public class MoneyGoodsWidget : UIWidget
{
    int _itemID;
    private ShopConfig _shopConfig;
    private Image _imgGoodsIcon;
    private TextMeshProUGUI _textValue;
    private Button _btnClick;
    private GameObject _useBtn;
    private GameObject _buyBtn;
    private TextMeshProUGUI _textUse;
    private TextMeshProUGUI _textPrice;
    private TextMeshProUGUI _textNumber;

    public override void BindScriptComponent()
    {
        _imgGoodsIcon = FindChildComponent<Image>("m_imgGoodsIcon");
        _textValue = FindChildComponent<TextMeshProUGUI>("GoodsQuantity/m_textValue");
        _btnClick = FindChildComponent<Button>("m_btnClick");
        _useBtn = rectTransform.Find("m_btnClick/btnUse").gameObject;
        _textUse = FindChildComponent<TextMeshProUGUI>("m_btnClick/btnUse/m_textUse");
        _buyBtn = rectTransform.Find("m_btnClick/btnBuy").gameObject;
        _textPrice = FindChildComponent<TextMeshProUGUI>("m_btnClick/btnBuy/m_textPrice ");
        _textNumber = FindChildComponent<TextMeshProUGUI>("m_textNumber");

        _btnClick.onClick.AddListener(OnClickBtn);
    }

    public override void RegisterEvent()
    {
        // Listens for items being added so the owned count and the use or buy state stay current.
        AddUIEvent<int, int>(ItemEvent.OnItemAdd, OnGoodsAdd);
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
        _textValue.text = GameSystemLocator.ShopSystem.GetMoneyReward(_itemID, 1).ToCurrencyString();
        _textPrice.text = _shopConfig.DiamondPrice.ToString();
        // Owning one or more switches the tile to use mode and shows the count, e.g. "x3".
        if (GameSystemLocator.PlayerSystem.GetItemCount(_itemID) > 0)
        {
            _textNumber.gameObject.SetActive(true);
            _textNumber.text = $"x{ GameSystemLocator.PlayerSystem.GetItemCount(_itemID)}";
            _useBtn.SetActive(true);
            _buyBtn.SetActive(false);
        }
        else 
        {
            _textNumber.gameObject.SetActive(false);
            _useBtn.SetActive(false);
            _buyBtn.SetActive(true);
        }

    }

    private void OnGoodsAdd(int goodsId, int count)
    {
        // Ignores events for other goods.
        if (goodsId == _itemID)
        {
            RefreshGoods();
        }
    }

    private void OnClickBtn()
    {
        // Passes the ShopConfig as UserData, which GoodsDetailPurchaseView casts back in
        // OnRefresh.
        ModuleLocator.UI.ShowUI<GoodsDetailPurchaseView>(_shopConfig);
    }
}
