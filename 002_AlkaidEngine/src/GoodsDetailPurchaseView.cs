/*
 * Shows a detail popup for one shop goods entry passed in as a ShopConfig, in either a use mode or
 * a buy mode. OnRefresh reads the goods id and shows the use panel if the player owns at least
 * one, otherwise the buy panel. In use mode the plus and minus buttons keep useNumber between 1
 * and the owned count and redraw the panel. In buy mode IsEnough records whether the diamond price
 * is affordable, and OnClickBuy reads it. Both use and buy start a gold reward animation that
 * closes the popup when it finishes.
 */
using AlkaidEngine;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_GoodsDetailPurchaseView")]
public class GoodsDetailPurchaseView : UIView
{
    /// <summary>
    /// Written only by RefreshBuyGoods; OnClickBuy relies on that value.
    /// </summary>
    bool IsEnough = false;
    /// <summary>
    /// How many owned items a use consumes; it stays between 1 and the owned count.
    /// </summary>
    int useNumber = 1;
    private ShopConfig _shopConfig;
    private GameObject _useGoods;
    private GameObject _buyGoods;
    private TextMeshProUGUI _textTitle;
    private Image _imgGoodsIcon;
    private Image _imgMoneyIcon;
    private TextMeshProUGUI _textQuantity;
    private TextMeshProUGUI _textUseNumber;
    private TextMeshProUGUI _textGoodsNumber;
    private Button _btnUse;
    private Button _btnBuy;
    private TextMeshProUGUI _textPrice;
    private Button _btnAdd;
    private Button _btnReduce;
    private Button _btnClose;

    public override void BindScriptComponent()
    {
        _useGoods = rectTransform.Find("Bg/UseGoods").gameObject;
        _buyGoods = rectTransform.Find("Bg/BuyGoods").gameObject;
        _textTitle = FindChildComponent<TextMeshProUGUI>("Bg/Title/m_textTitle");
        _imgGoodsIcon = FindChildComponent<Image>("Bg/m_imgGoodsIcon");
        _imgMoneyIcon = FindChildComponent<Image>("Bg/GoodsValue/contain/MoneyIcon");
        _textQuantity = FindChildComponent<TextMeshProUGUI>("Bg/GoodsValue/contain/m_textQuantity");
        _textUseNumber = FindChildComponent<TextMeshProUGUI>("Bg/UseGoods/ControlQuantity/Image/m_textUseNumber");
        _textGoodsNumber = FindChildComponent<TextMeshProUGUI>("Bg/UseGoods/m_textGoodsNumber");
        _btnUse = FindChildComponent<Button>("Bg/UseGoods/m_btnUse");
        _btnBuy = FindChildComponent<Button>("Bg/BuyGoods/m_btnBuy");
        _textPrice = FindChildComponent<TextMeshProUGUI>("Bg/BuyGoods/m_btnBuy/m_textPrice");
        _btnClose = FindChildComponent<Button>("m_btnClose");
        _btnAdd = FindChildComponent<Button>("Bg/UseGoods/ControlQuantity/Add");
        _btnReduce = FindChildComponent<Button>("Bg/UseGoods/ControlQuantity/Reduce");

        _btnUse.onClick.AddListener(OnClickUse);
        _btnBuy.onClick.AddListener(OnClickBuy);
        _btnReduce.onClick.AddListener(ReduceGoods);
        _btnAdd.onClick.AddListener(AddGoods);
        _btnClose.onClick.AddListener(OnClickClose);
    }

    public override void OnRefresh()
    {
        // UserData must be a ShopConfig; every later step reads _shopConfig.
        _shopConfig = (ShopConfig)UserData;
        ItemConfig itemConfig = Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(_shopConfig.GoodsId);
        _imgGoodsIcon.SetSprite(itemConfig.Icon);
        // Shows the reward for a single item; in use mode RefreshUseGoods overwrites it with the
        // reward for useNumber items.
        _textQuantity.text = GameSystemLocator.ShopSystem.GetMoneyReward(_shopConfig.GoodsId, 1).ToString();
        if (GameSystemLocator.PlayerSystem.GetItemCount(_shopConfig.GoodsId) > 0)
        {
            RefreshUseGoods();
        }
        else
        {
            RefreshBuyGoods();
        }
    }

    #region UI

    private void RefreshUseGoods()
    {
        _useGoods.SetActive(true);
        _buyGoods.SetActive(false);
        _textGoodsNumber.text = $"haved:<color=#0CA12C>{GameSystemLocator.PlayerSystem.GetItemCount(_shopConfig.GoodsId)}</color>";
        // Shows the reward for the chosen amount, e.g. useNumber 3 shows GetMoneyReward(id, 3).
        _textQuantity.text = GameSystemLocator.ShopSystem.GetMoneyReward(_shopConfig.GoodsId, useNumber).ToString();
        _textUseNumber.text = useNumber.ToString();
    }

    private void RefreshBuyGoods()
    {
        _useGoods.SetActive(false);
        _buyGoods.SetActive(true);
        _textPrice.text = _shopConfig.DiamondPrice.ToString();
        // Sets the flag and the price colour together: the brown tint when affordable, red when
        // not.
        if (GameSystemLocator.PlayerSystem.HasEnoughItem((int)CurrencyType.Diamond, _shopConfig.DiamondPrice))
        {
            IsEnough = true;
            _textPrice.color = new Color(174f / 255f, 87f / 255f, 16f / 255f);
        }
        else
        {
            IsEnough = false;
            _textPrice.color = Color.red;
        }
    }

    public void AddGoods()
    {
        // The upper limit is the live owned count, so the plus button stops once useNumber equals
        // it.
        if (useNumber < GameSystemLocator.PlayerSystem.GetItemCount(_shopConfig.GoodsId))
        {
            useNumber++;
            RefreshUseGoods();
        }
    }

    public void ReduceGoods()
    {
        // Keeps useNumber at 1 or more, so a use never consumes zero items.
        if (useNumber > 1)
        {
            useNumber--;
            RefreshUseGoods();
        }
    }

    #endregion

    #region Btn

    private void OnClickUse()
    {
        // Consumes useNumber items first, then plays the animation; the 400 and useNumber
        // arguments are passed through as they stand.
        GameSystemLocator.ShopSystem.UseGoodsItem(_shopConfig, useNumber);
        GameSystemLocator.RewardAnimationSystem.PlayGoodsRewardAnimation(_shopConfig, CurrencyType.Gold, this._imgMoneyIcon.rectTransform,
            ()=>Close(), 400, useNumber);
    }

    private void OnClickBuy()
    {
        if (IsEnough)
        {
            GameSystemLocator.ShopSystem.BuyGoodsItem(_shopConfig);
            // Disables the buy button while the animation plays; the popup closes in the animation
            // callback.
            _btnBuy.interactable = false;
            GameSystemLocator.RewardAnimationSystem.PlayGoodsRewardAnimation(_shopConfig, CurrencyType.Gold, this._imgMoneyIcon.rectTransform,
                    () => Close(),800,1);
        }
        else
        {
            // Without enough diamonds the popup closes and the open shop is asked to scroll to
            // the diamond shelf.
            Close();
            GameEvent.Send(ShoppingEvent.OnScrollMove, (int)ShoppingScrollIndex.DiamondShelf);
        }
    }

    private void OnClickClose()
    {
        Close();
    }

    #endregion
}
