/*
 * Popup that trades diamonds for gold or for soda, chosen by UserData: 1 selects gold (the Dollar
 * type) and any other int selects soda. OnRefresh sets the title and description, reads the amount
 * received and the diamond price from config, then sets the purchase button's state. A purchase,
 * throttled to one per 0.5 s of real time, removes the diamonds at once and grants the target
 * currency: gold through a fly-in that adds it when it lands, soda directly. It then rechecks the
 * button against the new diamond balance, and the popup stays open for further purchases.
 */
using System;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_ExchangeCurrencyView")]
class ExchangeCurrencyView : UIView
{
    private ExchangeCurrencyType _curExchangeType; // 当前兑换的货币类型
    
    private int       _exchangeCount;   // 兑换货币的数量
    private int       _diamondCost;     // 兑换所消耗的钻石数量
    /// <summary>
    /// Starts at 0, so the first click is allowed once more than 0.5 s have passed since startup.
    /// </summary>
    private float     _lastExchangeTime; // 上次兑换的时间
    
    private Button        _btnTaptoClose;
    private TextMeshProUGUI  _textTitle;
    private TextMeshProUGUI  _textExchangeContent;
    private Image         _imgCurrencyIcon;
    private TextMeshProUGUI  _textExchangeCount;
    private Button        _btnPurchase;
    private Image         _imgDiamondIcon;
    private TextMeshProUGUI  _textDiamondCount;
    
    public override void BindScriptComponent()
    {
        _btnTaptoClose = FindChildComponent<Button>("m_btnTaptoClose"); 
        _textTitle = FindChildComponent<TextMeshProUGUI>("ViewContent/m_textTitle"); 
        _textExchangeContent = FindChildComponent<TextMeshProUGUI>("ViewContent/m_textExchangeContent"); 
        _imgCurrencyIcon = FindChildComponent<Image>("ViewContent/Image/ExchangeContent/m_imgCurrencyIcon"); 
        _textExchangeCount = FindChildComponent<TextMeshProUGUI>("ViewContent/Image/ExchangeContent/m_textExchangeCount"); 
        _btnPurchase = FindChildComponent<Button>("ViewContent/m_btnPurchase"); 
        _imgDiamondIcon = FindChildComponent<Image>("ViewContent/m_btnPurchase/ConsuptionContent/m_imgDiamondIcon"); 
        _textDiamondCount = FindChildComponent<TextMeshProUGUI>("ViewContent/m_btnPurchase/ConsuptionContent/m_textDiamondCount"); 
        
        _btnTaptoClose.onClick.AddListener(OnClick_btnTaptoCloseBtn);
        _btnPurchase.onClick.AddListener(OnClick_btnPurchaseBtn);
    }

    private void OnClick_btnTaptoCloseBtn()
    {
        Close();
    }
    
    private void OnClick_btnPurchaseBtn()
    {
        // 每0.5秒点击一次
        if (GameTime.RealtimeSinceStartup - _lastExchangeTime < 0.5f)
            return;

        // The purchase handler does no balance check of its own; enough diamonds are ensured by
        // RefreshPurchaseBtnState disabling the button.
        GameSystemLocator.PlayerSystem.RemoveItem((int)ItemID.Diamond, _diamondCost);
        switch (_curExchangeType)
        {
            case ExchangeCurrencyType.Dollar:
                GameSystemLocator.RewardAnimationSystem.AddItem(this, _btnPurchase.image.rectTransform, (int)ItemID.Gold, _exchangeCount,
                    () =>
                    {
                        // The lambda reads _exchangeCount when the fly-in ends, not when the
                        // purchase was clicked.
                        ProceduralAnimation.AddCurrency((int)ItemID.Gold, _exchangeCount, SimulateDirector.CancelToken).Forget();
                        BIReporter.OnEvent_diamond_exchange_money();
                    });
                break;
            
            case ExchangeCurrencyType.Soda:    
                // Soda is added at once, with no animation.
                GameSystemLocator.PlayerSystem.AddItem((int)ItemID.Soda, _exchangeCount);
                BIReporter.OnEvent_diamond_exchange_soda();
                break;    
        }

        _lastExchangeTime = GameTime.RealtimeSinceStartup;
        // Rechecks affordability after the spend, so the button grays out when the next exchange
        // can't be paid.
        RefreshPurchaseBtnState();
    }

    public override void OnRefresh()
    {
        int exchangeType = (int)UserData;
        _curExchangeType = exchangeType == 1 ? ExchangeCurrencyType.Dollar : ExchangeCurrencyType.Soda;
        
        RefreshText();
        RefreshExchangeInfo();
        RefreshConsumptionInfo();
    }

    private void RefreshText()
    {
        string title = String.Empty;
        string desc = String.Empty;
        switch (_curExchangeType)
        {
            case ExchangeCurrencyType.Dollar:
                // These are localization keys, resolved below.
                title = "9000026";
                desc = "9000028";
                break;
            
            case ExchangeCurrencyType.Soda:
                title = "9000027";
                desc = "9000029";
                break;
        }
        
        _textTitle.text = ModuleLocator.Localization.GetString(title);
        _textExchangeContent.text = ModuleLocator.Localization.GetString(desc);
    }
    
    private void RefreshExchangeInfo()
    {
        _exchangeCount = 0;
        switch (_curExchangeType)
        {
            case ExchangeCurrencyType.Dollar:
                NeighborhoodUnlockLevelRewardConfig unlockLevelReward =
                    ConfigQueryHelp.GetNeighborhoodUnlockLevelRewardConfig(GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel);
                // Gold scales with the current neighborhood unlock level's reward: a reward of
                // 2000 with a multiple of 1.5 gives 3000, and the cast truncates any fraction.
                _exchangeCount = (int)(unlockLevelReward.BillionaireReward * Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.ExchangeDollarMultiple);
                break;
            
            case ExchangeCurrencyType.Soda:
                // The soda amount is a fixed config count, independent of progress.
                _exchangeCount = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.ExchangeSodaCount;
                break;
        }

        _textExchangeCount.text = $"x{_exchangeCount}";
        // The icon follows the same type choice through GetExchangeTargetItemConfig.
        _imgCurrencyIcon.SetSprite(GetExchangeTargetItemConfig().Icon);
    }

    private ItemConfig GetExchangeTargetItemConfig()
    {
        int itemId = 0;
        switch (_curExchangeType)
        {
            case ExchangeCurrencyType.Dollar:
                itemId = (int)ItemID.Gold;
                break;
            
            case ExchangeCurrencyType.Soda:
                itemId = (int)ItemID.Soda;
                break;
        }

        return Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(itemId);
    }

    private void RefreshConsumptionInfo()
    {
        // This starting value is kept only when the type matches neither case below.
        _diamondCost = 1024;
        switch (_curExchangeType)
        {
            case ExchangeCurrencyType.Dollar:
                _diamondCost = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.ExchangeDollarNeedDiamond;
                break;
            
            case ExchangeCurrencyType.Soda:
                _diamondCost = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.ExchangeSodaNeedDiamond;
                break;
        }
        
        RefreshPurchaseBtnState();
    }

    private void RefreshPurchaseBtnState()
    {
        // When diamonds are short the price shows in red and the button is disabled and grayed;
        // otherwise the price shows plainly and the button is enabled.
        bool hasEnoughDiamond = GameSystemLocator.PlayerSystem.HasEnoughItem((int)ItemID.Diamond, _diamondCost);
        if (!hasEnoughDiamond)
        {
            _textDiamondCount.text = $"<color=#FF0000>{_diamondCost}</color>";
        }
        else
        {
            _textDiamondCount.text = _diamondCost.ToString();
        }

        _btnPurchase.interactable = hasEnoughDiamond;
        _btnPurchase.image.ToggleGrayscale(!hasEnoughDiamond);
    }
}
