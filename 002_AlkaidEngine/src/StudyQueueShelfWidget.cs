/*
 * Offers the next research-queue shop item the player does not yet own, and hides itself once all
 * are owned. InitGoods scans the shop table in order and counts owned StudyQueueShelf entries
 * until it meets an unowned one. It then creates a tile for that entry and remembers its goods id.
 * Item-add events re-run the scan only for that id, and the title shows the owned count.
 */
using AlkaidEngine;
using GameConfig;

public partial class StudyQueueShelfWidget : UIWidget
{
    /// <summary>
    /// 标记是否已拥有全部商品（用于判断是否隐藏面板）
    /// </summary>
    private bool _isAllPurchased = true;

    /// <summary>
    /// 已购买研究队列商品的数量（用于显示提示文本）
    /// </summary>
    private int _purchasedStudyQueueNumber;

    private StudyQueueGoodsWidget _studyQueueGoodsWidget;

    /// <summary>
    /// 当前正在发生变化的商品 ID（用于响应物品添加事件）
    /// </summary>
    private int _changeGoodsId;

    /// <summary>
    /// 绑定脚本组件（UI 初始化时调用）
    /// </summary>
    public override void BindScriptComponent()
    {
        // 绑定文本组件：显示研究队列购买时间
        _textPurchaseTime = FindChildComponent<TMPro.TextMeshProUGUI>("ShelfTitle/Image/m_textPurchaseTime");

        // 初始化商品显示
        InitGoods();
    }

    /// <summary>
    /// 注册事件监听（监听物品增加事件，用于刷新商品状态）
    /// </summary>
    public override void RegisterEvent()
    {
        AddUIEvent<int, int>(ItemEvent.OnItemAdd, InitGoods);
    }

    /// <summary>
    /// 初始化（刷新）商品显示逻辑
    /// </summary>
    /// <param name="changeGoodsId">当前发生变更的商品 ID</param>
    /// <param name="count">添加或变更的数量（未使用）</param>
    private void InitGoods(int changeGoodsId = 0, int count = 0)
    {
        // The flag and counter reset on every call, even when the filter below then returns
        // without redrawing.
        _isAllPurchased = true;
        _purchasedStudyQueueNumber = 0;
        // 若是其他商品发生变化，直接忽略
        if (changeGoodsId != _changeGoodsId)
        {
            // The first call, from binding, passes 0, which matches the field's starting value;
            // later an add of, say, goods 7 rescans only when 7 is the goods on display.
            return;
        }

        // 获取商店配置表中的所有商品
        var shopConfigs = GameBase.Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList;

        // 遍历所有商品，寻找研究队列商品
        foreach (var shopConfig in shopConfigs)
        {
            // 只处理 ShelfType 为 StudyQueue 的商品
            if (shopConfig.ShelfType == ShelfType.StudyQueueShelf)
            {
                // 如果玩家没有购买该商品（库存为 0）
                if (GameSystemLocator.PlayerSystem.GetItemCount(shopConfig.GoodsId) == 0)
                {
                    // 标记面板不隐藏
                    _isAllPurchased = false;

                    // 创建研究队列商品展示小部件
                    _studyQueueGoodsWidget = CreateWidget<StudyQueueGoodsWidget>(rectTransform, "P_StudyQueueGoodsWidget");

                    // 记录当前商品 ID
                    _changeGoodsId = shopConfig.GoodsId;
                    _studyQueueGoodsWidget.Init(shopConfig);
                    // Stopping here means the count covers only owned entries that come before the
                    // first unowned one in table order.
                    break; // 找到一个未购买的研究队列商品后立即退出循环
                }
                else
                {
                    // 已购买的数量递增
                    _purchasedStudyQueueNumber++;
                }
            }
        }

        // 如果所有研究队列商品都已购买，隐藏整个面板
        if (_isAllPurchased)
        {
            // This also happens when the table has no StudyQueueShelf entries, and the title text
            // below is still set.
            gameObject.SetActive(false);
        }

        // 更新“研究队列购买时间”提示文本
        _textPurchaseTime.text = ModuleLocator.Localization.GetString("1700102", _purchasedStudyQueueNumber, 4);
    }
}
