/*
 * Fills the money shelf at bind time with MoneyGoodsWidget tiles under ShelvesView, one for each
 * MoneyShelf entry of the shop table, taken in table order.
 */
using AlkaidEngine;
using GameBase;
using UnityEngine;
using GameConfig;
using System.Collections.Generic;

public class MoneyShelfWidget : UIWidget
{
    /// <summary>
    /// Slots are filled from index 0 upward; slots stay null when the table has fewer than six
    /// money entries.
    /// </summary>
    MoneyGoodsWidget[] _moneyGoodsList = new MoneyGoodsWidget[6];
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
            // Only the first six MoneyShelf entries get a widget, matching the six-slot array; later
            // ones are dropped.
            if (shopConfig.ShelfType == ShelfType.MoneyShelf && count < 6)
            {
                // Each tile is created from the P_MoneyGoodsWidget path and set up right away with
                // its config.
                var moneyGoodsItem = CreateWidgetByPath<MoneyGoodsWidget>(_content.transform, "P_MoneyGoodsWidget", true);
                moneyGoodsItem.Init(shopConfig);
                _moneyGoodsList[count] = moneyGoodsItem;
                count++;
            }
        }
    }
}
