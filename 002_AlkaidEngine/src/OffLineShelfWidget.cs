/*
 * Builds the offline shelf at bind time and shows the largest offline time in hours. It creates
 * one OffLineGoodsWidget for each OffLineShelf entry, up to four, and records their goods ids.
 * When an item with one of those ids is added, the headline hours are recomputed from the shop
 * system.
 */
using AlkaidEngine;
using GameBase;
using System.Collections.Generic;
using UnityEngine;
using GameConfig;
using TMPro;

public class OffLineShelfWidget : UIWidget
{
    /// <summary>
    /// Filled from index 3 down to 0, so the first offline entry in the table goes in slot 3.
    /// </summary>
    OffLineGoodsWidget[] _offLineGoodsList = new OffLineGoodsWidget[4];
    /// <summary>
    /// Ids of the goods on this shelf; it decides which OnItemAdd events update the headline.
    /// </summary>
    private HashSet<int> GoodsIdHash = new HashSet<int>();
    private TextMeshProUGUI _textMaxOffLineTime;

    public override void BindScriptComponent()
    {
        _textMaxOffLineTime = FindChildComponent<TextMeshProUGUI>("ShelfTitle/Image/m_textMaxOffLineTime");
        InitGoods();
    }

    public override void RegisterEvent()
    {
        AddUIEvent<int, int>(ItemEvent.OnItemAdd, OnRefreshOfferLine);
    }

    private void InitGoods()
    {
        List<ShopConfig> shopConfigList = Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList;
        // Counts down from 3; the check count >= 0 allows at most four tiles.
        int count = 3;
        foreach (var shopConfig in shopConfigList)
        {
            if (shopConfig.ShelfType == ShelfType.OffLineShelf && count >= 0)
            {
                var offLineGoodsItem = CreateWidgetByPath<OffLineGoodsWidget>(this.rectTransform, "P_OffLineGoodsWidget", true);
                offLineGoodsItem.Init(shopConfig);
                GoodsIdHash.Add(shopConfig.GoodsId);
                _offLineGoodsList[count] = offLineGoodsItem;
                count--;
            }
        }

        int totalMinutes = GameSystemLocator.ShopSystem.CalculateMaxOffLineTime();
        // Integer hours, e.g. 150 minutes gives 2.
        _textMaxOffLineTime.text = ModuleLocator.Localization.GetString("1700101", totalMinutes / 60);
    }

    public void OnRefreshOfferLine(int goodsId, int count)
    {
        if (GoodsIdHash.Contains(goodsId))
        {
            int totalMinutes = GameSystemLocator.ShopSystem.CalculateMaxOffLineTime();
            _textMaxOffLineTime.text = ModuleLocator.Localization.GetString("1700101", totalMinutes / 60);
        }
    }
}
