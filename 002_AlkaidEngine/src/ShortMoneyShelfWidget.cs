using AlkaidEngine;
using GameConfig;
using UnityEngine;

/// <summary>
/// Shows the Money shelf. Its widgets are created once, when components are bound.
/// </summary>
public class ShortMoneyShelfWidget : UIWidget
{
    private GameObject _content;

    public override void BindScriptComponent()
    {
        _content = rectTransform.Find("ShelvesView").gameObject;
        InitGoods();
    }
    

    /// <summary>
    /// 初始化当前商店中的短期资金商品
    /// </summary>
    private void InitGoods()
    {
        // 获取商店配置表
        var shopConfigs = GameBase.Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList;
         
        // 计数器，确保最多只加载 3 个短期商品 
        var currentCount = 0;

        // The table is scanned in order, and only the first three MoneyShelf entries get a widget. The
        // index in each name keeps the names unique, from 0 to 2.
        foreach (ShopConfig shopConfig in shopConfigs)
        {
            // 筛选出「金钱类短期商品」 并限制只加载 3 个
            if (shopConfig.ShelfType == ShelfType.MoneyShelf && currentCount < 3)
            {
                // 创建商品展示小部件并初始化
                var goodsWidget = CreateWidget<ShortMoneyGoodsWidget>(_content.transform, $"P_ShortMoneyGoodsWidget{currentCount}");
                goodsWidget.Init(shopConfig);
                currentCount++;
            }
        }
    }
}
