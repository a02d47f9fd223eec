/*
 * Fills a research-queue goods tile from a shop entry. Init stores the entry and its goods id, and
 * RefreshGoods draws the icon and price text from config and the shop system. A buy click passes
 * the same entry to the shop system's purchase call.
 */
using AlkaidEngine;
using GameConfig;
using UnityEngine.UI;
using TMPro;

public partial class StudyQueueGoodsWidget : UIWidget
{
    private int _itemID;
    private ShopConfig _shopConfig;

    public void Init(ShopConfig shopConfig)
    {
        _itemID = shopConfig.GoodsId;
        _shopConfig = shopConfig;
        RefreshGoods(_itemID);
    }

    private void RefreshGoods(int id)
    {
        var itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(id);
        _imgGoodsIcon.SetSprite(itemConfig.Icon);
        _textName.text = "研究队列";
        _textIntroduce.text = "这是介绍";
        _textPrice.text=_textPrice.text = GameSystemLocator.ShopSystem.GetGoodsPayPrice(_shopConfig);
        _textTimeAddition.text = $"+{9}";
    }

    private void OnClickBuyBtn()
    {
        GameSystemLocator.ShopSystem.BuyGoodsItem(_shopConfig);
    }
}
