/*
 * Runs the in-game shop. Init indexes shop table rows by product ID. QueryProductList sends those
 * IDs to the payment SDK, and QueryProductListResult stores the store details that come back and
 * then asks for unfinished orders. Real-money shelves go through MallPurchase, which blocks repeat
 * requests with _isPaying until PurchaseResult clears the flag, grants the goods through
 * UseGoodsItem and saves. Gold and silver-coin shelves instead charge diamonds at DiamondPrice.
 * The class also derives the offline-time bonus and gold or item rewards from owned goods, item
 * configs and saved level data.
 */
using System.Collections.Generic;
using System.Text;
using AlkaidEngine;
using GameConfig;
using Harerush.SDK.PayManager;
using UnityEngine;

/// <summary>
/// 商店系统
/// </summary>
public class ShopSystem : GameSystem
{
    /// <summary>
    /// 商品入库
    /// </summary>
    public Dictionary<string, GameConfig.ShopConfig> _productConfig = new();

    /// <summary>
    /// 防止连续请求购买多次
    /// </summary>
    private bool _isPaying;
    /// <summary>
    /// 从服务器返回的商品
    /// </summary>
    public Dictionary<string, ProductDetails> _ProductDetails { get; set; }

    /// <summary>
    /// Fills _productConfig so PurchaseResult can map a store product ID back to its shop row. Rows
    /// whose product ID is exactly "" are skipped, and two rows sharing a product ID make
    /// Dictionary.Add throw.
    /// </summary>
    public override void Init()
    {
        foreach (var shopConfig in GameBase.Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList)
        {
            var productID = shopConfig.GetProductID();
            if (productID == "")
            {
                continue;
            }
            _productConfig.Add(productID, shopConfig);
        }
    }

    /// <summary>
    /// 请求所有商品
    /// </summary>
    public void QueryProductList()
    {
        var productConfigList = GameBase.Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList;
        // Builds a JSON object that numbers the product IDs. For example, rows with IDs A, "" and
        // B give {"productName_1":"A","productName_2":"B"}. The empty row is skipped before the
        // counters advance, so the numbering has no gaps.
        var strBuilder = new StringBuilder();
        strBuilder.Append('{');
        int num = 0;
        int index = 0;
        foreach (var productConfig in productConfigList)
        {
            var productId = productConfig.GetProductID();
            if (string.IsNullOrEmpty(productId))
            {
                continue;
            }

            // A comma is written only before the second and later entries, so there is no trailing
            // comma; with no IDs the payload is just "{}".
            if (index > 0)
            {
                strBuilder.Append(',');
            }

            ++num;
            ++index;
            strBuilder.Append('"');
            strBuilder.Append($"productName_{num}");
            strBuilder.Append('"');
            strBuilder.Append(':');
            strBuilder.Append('"');
            strBuilder.Append(productId);
            strBuilder.Append('"');
        }
        strBuilder.Append('}');
        Log.Info($"{strBuilder}");
        // Forget starts the retrying request without awaiting it; the answer arrives later through
        // QueryProductListResult.
        SDKProvider.Instance.GetProductListWithRetry(strBuilder.ToString()).Forget();
    }

    /// <summary>
    /// A failed result leaves any earlier _ProductDetails in place. A successful one replaces the
    /// map that MallPurchase and GetGoodsPayPrice read from.
    /// </summary>
    public void QueryProductListResult(PurchaseProductListResult result)
    {
        if (!result.IsSuccess)
        {
            return;
        }
        _ProductDetails = result.Data;

        if (Debug.isDebugBuild)
        {
            if (_ProductDetails != null)
            {
                foreach (var detail in _ProductDetails)
                {
                    Log.Info($"ProductID:{detail.Key} CurrencyCode:{detail.Value.CurrencyCode}, FormattedPrice:{detail.Value.FormattedPrice}, ProductTitle:{detail.Value.ProductTitle}");
                }
            }
        }

        // Unfinished orders are queried only after a successful product list.
        SDKProvider.Instance.QueryOrder(QueryOrderCResult);
    }

    /// <summary>
    /// The blocking view is closed and _isPaying cleared before success is checked, so a failed
    /// payment also lets the player start a new purchase.
    /// </summary>
    public void PurchaseResult(PurchasePayResult result)
    {
        ModuleLocator.UI.CloseView<DisablePurchaseView>();
        _isPaying = false;
        if (result.IsSuccess)
        {
            string productId = result.ProductId;

            // The paid product ID must be one of the keys that Init added from the shop table.
            var shopConfig = _productConfig[productId];

            GameEvent.Send(ShoppingEvent.OnBuySuccessful, shopConfig.GoodsId);

            // Grants the goods with count 1, using the same shelf routing as UseGoodsItem.
            UseGoodsItem(shopConfig);

            ModuleLocator.UI.ShowUI<SuccessfulPurchaseView>(shopConfig);

            // Saves and uploads straight after the grant so the purchased goods are stored without
            // waiting.
            GameSystemLocator.SaveDataSystem.SaveAndUploadDataImmediately();

            // This is either the store's formatted price string or the localized fallback from
            // GetGoodsPayPrice.
            var price = GetGoodsPayPrice(shopConfig);

            BIReporter.OnEvent_purchase_dollarItem(shopConfig, price);

            return;
        }

        Log.Error(result.ErrMsg);
    }

    /// <summary>
    /// 查询未完成的订单 (恢复未完成的购买任务)
    /// </summary>
    public void QueryOrderCResult(PurchaseQueryOrderResult result)
    {
        // Returns early when the query fails or reports no product ID.
        Log.Info($"PayManager.PurchaseQueryOrderResult::{result}");
        if (!result.IsSuccess)
        {
            Log.Warning("查询未完成的订单失败");
            return;
        }

        if (string.IsNullOrEmpty(result.ProductId))
        {
            return;
        }
        _productConfig.TryGetValue(result.ProductId, out var shopConfig);
        Log.Error("the product is not exist when process query order result");
    }

    /// <summary>
    /// Routes a purchase by shelf. The offline, study-queue and diamond shelves are paid with real
    /// money through MallPurchase. The gold and silver-coin shelves spend diamonds. Any other shelf
    /// type does nothing.
    /// </summary>
    public void BuyGoodsItem(ShopConfig shopConfig)
    {
        switch (shopConfig.ShelfType)
        {
            case ShelfType.OffLineShelf:
                BuyOffLineShelf(shopConfig);
                break;
            case ShelfType.StudyQueueShelf:
                BuyStudyQueueShelf(shopConfig);
                break;
            case ShelfType.MoneyShelf:
                BuyMoneyShelf(shopConfig);
                break;
            case ShelfType.SilverCoinShelf:
                BuySilverCoinShelf(shopConfig);
                break;
            case ShelfType.DiamondShelf:
                BuyDiamondShelf(shopConfig);
                break;
            default:
                break;
        }

    }

    private void BuyOffLineShelf(ShopConfig shopConfig)
    {
        MallPurchase(shopConfig);
    }

    private void BuyStudyQueueShelf(ShopConfig shopConfig)
    {
        MallPurchase(shopConfig);
    }

    private void BuyMoneyShelf(ShopConfig shopConfig)
    {
        int count = shopConfig.DiamondPrice;
        GameSystemLocator.PlayerSystem.ChargeCurrency(CurrencyType.Diamond, count);
        // Grants the gold right after the diamond charge, with count 1.
        UseMoneyShelf(shopConfig);

    }

    private void BuySilverCoinShelf(ShopConfig shopConfig)
    {
        int count = shopConfig.DiamondPrice;
        GameSystemLocator.PlayerSystem.ChargeCurrency(CurrencyType.Diamond, count);

    }

    private void BuyDiamondShelf(ShopConfig shopConfig)
    {
        MallPurchase(shopConfig);
    }



    /// <summary>
    /// _isPaying is set before the lookups and reset on each early exit, so only a request that
    /// reaches the SDK stays locked until PurchaseResult runs.
    /// </summary>
    private void MallPurchase(ShopConfig shopConfig)
    {
        if (_isPaying)
        {
            return;
        }
        _isPaying = true;
        string productID = shopConfig.GetProductID();
        if (_ProductDetails == null)
        {
            Log.Error("ProductDetails is null");
            _isPaying = false;
            return;
        }
        var detail = _ProductDetails[productID];
        if (detail == null)
        {
            Log.Error("ProductDetails is null");
            _isPaying = false;
            return;
        }
        // Sends the store's numeric price and registers PurchaseResult as the callback.
        SDKProvider.Instance.Purchase(productID, detail.NumberPrice, PurchaseResult);

    }

    /// <summary>
    /// count multiplies the reward on the gold, silver-coin and diamond shelves. The offline and
    /// study-queue helpers add one item whatever the count.
    /// </summary>
    public void UseGoodsItem(ShopConfig shopConfig, int count = 1)
    {
        switch (shopConfig.ShelfType)
        {
            case ShelfType.OffLineShelf:
                UseOffLineShelf(shopConfig.GoodsId, shopConfig, count);
                break;
            case ShelfType.StudyQueueShelf:
                UseStudyQueueShelf(shopConfig.GoodsId, shopConfig, count);
                break;
            case ShelfType.MoneyShelf:
                UseMoneyShelf(shopConfig, count);
                // Gold and silver-coin goods are turned into their reward at once, and count
                // copies of the goods item are then removed from the player.
                GameSystemLocator.PlayerSystem.RemoveItem(shopConfig.GoodsId, count);
                break;
            case ShelfType.SilverCoinShelf:
                UseSilverCoinShelf(shopConfig.GoodsId, count);
                GameSystemLocator.PlayerSystem.RemoveItem(shopConfig.GoodsId, count);
                break;
            case ShelfType.DiamondShelf:
                UseDiamondShelf(shopConfig, count);
                break;
            default:
                break;
        }
    }

    private void UseOffLineShelf(int goodsId, ShopConfig shopConfig, int count = 1)
    {
        // Owning this item is what CalculateOfflineTime counts; the matching study-queue item is
        // counted by SkillResearchSystem.TaskQueueFull.
        GameSystemLocator.PlayerSystem.AddItem(shopConfig.GoodsId, 1);
    }

    private void UseStudyQueueShelf(int goodsId, ShopConfig shopConfig, int count = 1)
    {
        GameSystemLocator.PlayerSystem.AddItem(shopConfig.GoodsId, 1);
    }

    private void UseMoneyShelf(ShopConfig shopConfig, int count = 1)
    {
        int goldReward = GetMoneyReward(shopConfig.GoodsId, count);

        GameSystemLocator.PlayerSystem.AddCurrency(CurrencyType.Gold, goldReward);

        BIReporter.OnEvent_purchase_cashpack(shopConfig, goldReward);
    }

    private void UseSilverCoinShelf(int goodsId, int count = 1)
    {
        GetSilverCoinReward(goodsId, count);
    }

    private void UseDiamondShelf(ShopConfig shopConfig, int count = 1)
    {
        // For example, GoodsQuantity 100 bought with count 2 adds 200 diamonds.
        GameSystemLocator.PlayerSystem.AddCurrency(CurrencyType.Diamond, count * shopConfig.GoodsQuantity);
    }
    /// <summary>
    /// 计算离线时间加成
    /// </summary>
    /// <returns></returns>
    public int CalculateOfflineTime()
    {
        // Adds ValidMinutes once for each offline-shelf item the player holds, however many copies
        // are held. Holding items worth 60 and 120 minutes gives 180.
        int offlineTime = 0;
        foreach (var shopConfig in GameBase.Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList)
        {
            if (shopConfig.ShelfType == ShelfType.OffLineShelf)
            {
                if (GameSystemLocator.PlayerSystem.GetItemCount(shopConfig.GoodsId) == 0)
                {
                    continue;
                }
                GameConfig.ItemConfig itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(shopConfig.GoodsId);
                offlineTime += itemConfig.ValidMinutes;
            }
        }
        return offlineTime;
    }


    /// <summary>
    /// 获取商品价格
    /// </summary>
    /// <param name="shopConfig"></param>
    /// <returns></returns>
    public string GetGoodsPayPrice(ShopConfig shopConfig)
    {
        // Each of the three misses returns the same localized fallback string instead of a price.
        string productID = shopConfig.GetProductID();
        if (productID == null)
        {
            return ModuleLocator.Localization.GetString("1701010");
        }

        if (_ProductDetails == null)
        {
            return ModuleLocator.Localization.GetString("1701010");
        }
        
        if(!_ProductDetails.TryGetValue(productID, out var value))
        {
            return ModuleLocator.Localization.GetString("1701010");
        }

        return value.FormattedPrice;
    }

    /// <summary>
    /// 获取最大离线奖励时间 (基础 + 商品)
    /// </summary>
    /// <returns></returns>
    public int CalculateMaxOffLineTime()
    {
        // The maximum offline reward time is the configured base plus the minutes from owned
        // offline goods.
        int baseMaxOfflineTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.MaxOfflineTime;
        int goodsOfflineTime = GameSystemLocator.ShopSystem.CalculateOfflineTime();
        return baseMaxOfflineTime + goodsOfflineTime;
    }
    /// <summary>
    /// 根据物品ID获取金钱奖励
    /// </summary>
    public int GetMoneyReward(int goodsId, int count = 1)
    {
        // Computes the gold reward as (int)(gains × minutes × coefficient ÷ interval) × 60 ×
        // count, where gains is the idle income summed over every saved level. For example, gains
        // 10, 30 minutes, coefficient 0.5 and interval 60 give 2.5, which truncates to 2, so the
        // reward is 120 for count 1. The truncation happens before the multiplication by 60.
        ItemConfig itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(goodsId);
        int validMinutes = itemConfig.ValidMinutes; // 时间
        float obtainCoefficient = itemConfig.ObtainCoefficient; // 比例

        int levelIdleGains = 0;
        foreach (var kvp in GameSystemLocator.SaveDataSystem.CurData.LevelDatas)
        {
            levelIdleGains += IdleGainsCalculator.CalculateIdleGains(kvp.Value);
        }

        // With no idle income from any level, the reward is zero and no division happens.
        if (levelIdleGains <= 0)
        {
            return 0;
        }
        return (int)((levelIdleGains * (validMinutes * obtainCoefficient)) / GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.LevelIdleGainsIntervalTime) * 60 *count;
    }

    /// <summary>
    /// Gives the CuredReward item of each saved level's map. Each level receives (int)(count ×
    /// minutes × coefficient), so 1 × 30 × 0.5 gives 15 per level, and the total grows with the
    /// number of saved levels.
    /// </summary>
    public void GetSilverCoinReward(int goodsId, int count)
    {
        ItemConfig itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(goodsId);
        int validMinutes = itemConfig.ValidMinutes; // 时间
        float obtainCoefficient = itemConfig.ObtainCoefficient; // 比例

        foreach (var kvp in GameSystemLocator.SaveDataSystem.CurData.LevelDatas)
        {
            var map = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(kvp.Value.MapID);
            GameSystemLocator.PlayerSystem.AddItem(map.CuredReward, (int)(count * validMinutes * obtainCoefficient));
        }
    }
}
