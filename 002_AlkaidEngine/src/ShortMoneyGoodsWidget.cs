/*
 * Shows one shop tile for a short-money item and keeps it in step with the player's inventory.
 * Init stores the shop entry and draws the tile. RefreshGoods picks a use face with an owned
 * count, or a buy face whose diamond price OnRefreshBuyBtn checks. OnGoodsAdd redraws on item
 * changes, and a click on either face opens the purchase detail view with the same shop entry.
 */
using GameConfig;
using UnityEngine.UI;
using AlkaidEngine;
using TMPro;
using UnityEngine;


public partial class ShortMoneyGoodsWidget : UIWidget
{
    private int _itemID;
    private ShopConfig _shopConfig;

    /// <summary>
    /// Must run after binding, since RefreshGoods writes to the cached UI fields at once.
    /// </summary>
    public void Init(ShopConfig shopConfig)
    {
        _itemID = shopConfig.GoodsId;
        _shopConfig = shopConfig;
        RefreshGoods();
    }

    private void RefreshGoods()
    {
        var itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(_itemID);
        _imgGoodsIcon.SetSprite(itemConfig.Icon);
        _textValue.text = GameSystemLocator.ShopSystem.GetMoneyReward(_itemID, 1).ToString();
        _textPrice.text = _shopConfig.DiamondPrice.ToString();
        // Owning at least one unit shows the use face with a count such as x3, while owning none
        // shows the buy face and then checks affordability.
        if (GameSystemLocator.PlayerSystem.GetItemCount(_itemID) > 0)
        {
            _textNumber.gameObject.SetActive(true);
            _textNumber.text = $"x{GameSystemLocator.PlayerSystem.GetItemCount(_itemID)}";
            _useBtn.SetActive(true);
            _buyBtn.SetActive(false);
        }
        else
        {
            _textNumber.gameObject.SetActive(false);
            _useBtn.SetActive(false);
            _buyBtn.SetActive(true);
            OnRefreshBuyBtn();
        }
    }

    private void OnRefreshBuyBtn()
    {
        if (GameSystemLocator.PlayerSystem.HasEnoughItem((int)ItemID.Diamond, _shopConfig.DiamondPrice))
        {
            _textPrice.color = new Color(0.24705882f, 0.3019608f, 0.47058824f, 1);
            _btnClick.interactable = true;
        }
        else
        {
            _textPrice.color = Color.red;
            _btnClick.interactable = false;
        }
    }


    private void OnGoodsAdd(int goodsId, int count)
    {
        // Only a change to item 2 can change affordability, and a change to this tile's own item
        // changes its count and face, so other item changes do not trigger a redraw.
        if (goodsId == 2)
        {
            RefreshGoods();
            OnRefreshBuyBtn();
        }
        else if (goodsId == _itemID)
        {
            RefreshGoods();
        }
    }


    private void OnClickBtn()
    {
       ModuleLocator.UI.ShowUI<GoodsDetailPurchaseView>(_shopConfig);
    }
}
