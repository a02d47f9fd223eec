/*
 * One offline-shelf goods tile: shows name, description, the extra hours the goods adds and its
 * pay price. Init must run after binding to draw it. If the player already owns the goods, or a
 * buy-success event names it, the tile turns into a disabled, greyed "bought" state and moves to
 * sibling index 4. An OnItemAdd event for its id redraws it.
 */
using AlkaidEngine;
using GameBase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GameConfig;

public class OffLineGoodsWidget : UIWidget
{
    public int _itemID;
    private ShopConfig _shopConfig;
    private TextMeshProUGUI _textName;
    private Image _imgGoodsIcon;
    private TextMeshProUGUI _textIntroduce;
    private TextMeshProUGUI _textTimeAddition;
    private TextMeshProUGUI _textPrice;
    private Button _btnBuy;

    public override void BindScriptComponent()
    {
        _imgGoodsIcon = FindChildComponent<Image>("m_imgGoodsIcon");
        _textName = FindChildComponent<TextMeshProUGUI>("imgTextBg/m_textName");
        _textIntroduce = FindChildComponent<TextMeshProUGUI>("imgTextBg/m_textIntroduce");
        _textTimeAddition = FindChildComponent<TextMeshProUGUI>("GoodsEffect/m_textTimeAddition");
        _btnBuy = FindChildComponent<Button>("BuyButton/m_btnBuy");
        _textPrice = FindChildComponent<TextMeshProUGUI>("BuyButton/m_textPrice");

        _btnBuy.onClick.AddListener(OnClickBuyBtn);
    }

    public override void RegisterEvent()
    {
        AddUIEvent<int,int>(ItemEvent.OnItemAdd, OnGoodsAdd);
        // The payload of OnBuySuccessful is compared with _itemID in OnRefreshSuccessful.
        AddUIEvent<int>(ShoppingEvent.OnBuySuccessful, OnRefreshSuccessful);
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
        _textName.text = itemConfig.Name.Localize();
        _textIntroduce.text = itemConfig.Desc.Localize();
        _textPrice.text = GameSystemLocator.ShopSystem.GetGoodsPayPrice(_shopConfig);
        // Whole hours by integer division, e.g. 90 minutes shows "+1H".
        _textTimeAddition.text = $"+{itemConfig.ValidMinutes / 60}H";

        // Owning at least one means the goods is already bought, so the buy button is locked.
        if (GameSystemLocator.PlayerSystem.GetItemCount(_itemID) > 0)
        {
            PurchaseItemSuccess();
        }
        else
        {
            _btnBuy.interactable = true;
            _textPrice.color = new Color(174f / 255f, 87f / 255f, 16f / 255f);
        }
    }

    private void OnGoodsAdd(int goodsId, int count)
    {
        if (goodsId == _itemID)
        {
            RefreshGoods();
        }
    }

    private void OnClickBuyBtn()
    {
        // Opens DisablePurchaseView before asking the shop system to buy; the tile changes later
        // through the success or item-added events.
        ModuleLocator.UI.ShowUI<DisablePurchaseView>();
        GameSystemLocator.ShopSystem.BuyGoodsItem(_shopConfig);
    }

    private void PurchaseItemSuccess()
    {
        _btnBuy.interactable = false;
        _btnBuy.image.ToggleGrayscale(true);
        _textPrice.color = Color.black;
        // Replaces the price with a localized label for the bought state.
        _textPrice.text = ModuleLocator.Localization.GetString("1701005");
        ChangeGoodsIndex();
    }

    private void OnRefreshSuccessful(int id)
    {
       if(_itemID != id) return;
        PurchaseItemSuccess();
    }

    private void ChangeGoodsIndex()
    {
        // Moves the tile to sibling position 4 in its parent, which changes its place in the
        // layout order.
        if (this.rectTransform.GetSiblingIndex() != 4)
        {
            this.rectTransform.SetSiblingIndex(4);
        }
    }
}
