/*
 * Builds the diamond shelf once, during binding. It walks the shop table in order and creates a
 * goods widget under ShelvesView for each DiamondShelf entry, up to six.
 */
using AlkaidEngine;
using GameConfig;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DiamondShelfWidget : UIWidget
{
    private GameObject _content;
    /// <summary>
    /// Six slots: if the table has fewer diamond entries, the remaining slots stay null, and
    /// entries past the sixth are skipped.
    /// </summary>
    DiamondGoodsWidget[] _diamondGoodsList = new DiamondGoodsWidget[6];

    public override void BindScriptComponent()
    {
        this._content = this.rectTransform.Find("ShelvesView").gameObject;
        InitGoods();
    }

    private void InitGoods()
    {
        List<ShopConfig> Table = GameBase.Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList;
        int CurrentIndex = 0;
        foreach (ShopConfig shopConfig in Table)
        {
            if (shopConfig.ShelfType == ShelfType.DiamondShelf && CurrentIndex < 6)
            {
                var diamondGoodsItem = this.CreateWidgetByPath<DiamondGoodsWidget>(_content.transform, "P_DiamondGoodsWidget");
                diamondGoodsItem.Init(shopConfig);
                _diamondGoodsList[CurrentIndex] = diamondGoodsItem;
                CurrentIndex++;
            }
        }
    }

}
