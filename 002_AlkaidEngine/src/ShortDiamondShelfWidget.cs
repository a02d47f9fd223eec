/*
 * Fills the shortage popup's diamond shelf at bind time with up to six ShortDiamondGoodsWidget
 * tiles, one for each DiamondShelf entry in table order.
 */
using AlkaidEngine;
using GameBase;
using GameConfig;
using System.Collections.Generic;
using UnityEngine;

public class ShortDiamondShelfWidget : UIWidget
{
    GameObject _content;

    public override void BindScriptComponent()
    {
        _content = rectTransform.Find("ShelvesView").gameObject;
        InitGoods();
    }

    private void InitGoods()
    {
        List<ShopConfig> shopConfigList = Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList;
        int count = 0;
        foreach (var shopConfig in shopConfigList)
        {
            if (shopConfig.ShelfType == ShelfType.DiamondShelf && count < 6)
            {
                // The path gets the running count appended, e.g. "P_ShortDiamondGoodsWidget0" for
                // the first tile.
                var shelfItem = CreateWidget<ShortDiamondGoodsWidget>(_content.transform, "P_ShortDiamondGoodsWidget" + count, true);
                shelfItem.Init(shopConfig);
                count++;
            }
        }
    }
}
