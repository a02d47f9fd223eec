/*
 * Pop-up shown after a purchase. OnRefresh reads the shop entry passed as the view's user data,
 * looks up its item config and picks a layout by shelf type: offline, research queue or diamond.
 * Each layout switches the matching groups on and off and fills icons and texts. Tapping the
 * background plays the diamond reward animation, and the view closes only when that animation
 * reports it is done.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 购买成功界面。
/// <para>负责展示购买成功动画、跳转效果及返回逻辑的界面类，继承自 UIView。</para>
/// </summary>
[View(UILayer.Popup, "UP_SuccessfulPurchaseView", false, 10)]
public class SuccessfulPurchaseView : UIView
{
    private ShopConfig _shopConfig;
    private int _itemId;
    private ItemConfig _itemConfig;

    private Button _btnCloseBackground;
    private Image _imgIcon;
    private Image _functionTipsImage;
    private TextMeshProUGUI _text;
    private Image _img;
    private Image _imgDiamond;
    private Image _diamondIcon;
    private GameObject _image;
    private GameObject _diamondImage;
    private GameObject _diamondFunctionTips;
    private GameObject _functionTips;
    private GameObject _tips;
    private TextMeshProUGUI _textDiamond;
    private TextMeshProUGUI _textFunction;
    private TextMeshProUGUI _textTapToContinue;

    public override void BindScriptComponent()
    {
        _btnCloseBackground = FindChildComponent<UnityEngine.UI.Button>("m_btnCloseBackground");
        _image = rectTransform.Find("Image").gameObject;
        _diamondImage = rectTransform.Find("DiamondImage").gameObject;
        _diamondIcon = FindChildComponent<UnityEngine.UI.Image>("DiamondImage/m_imgIcon");
        _diamondFunctionTips = rectTransform.Find("DiamondFunctionTips").gameObject;
        _functionTips = rectTransform.Find("FunctionTips").gameObject;
        _imgIcon = FindChildComponent<UnityEngine.UI.Image>("Image/m_imgIcon");
        _text = FindChildComponent<TMPro.TextMeshProUGUI>("Tips/m_text");
        _functionTipsImage = FindChildComponent<UnityEngine.UI.Image>("FunctionTips");
        _img = FindChildComponent<UnityEngine.UI.Image>("FunctionTips/m_img");
        _tips = rectTransform.Find("Tips").gameObject;
        _textDiamond = FindChildComponent<TMPro.TextMeshProUGUI>("DiamondFunctionTips/m_textDiamond");
        _imgDiamond = FindChildComponent<UnityEngine.UI.Image>("DiamondFunctionTips/imgDiamond");
        _textFunction = FindChildComponent<TMPro.TextMeshProUGUI>("FunctionTips/m_textFunction");
        _btnCloseBackground.onClick.AddListener(OnClickClose);
    }

    public override void OnRefresh()
    {
        // UserData has to be a ShopConfig: any other type throws on this cast, and a null value
        // fails on the next line.
        _shopConfig = (ShopConfig)UserData;
        _itemId = _shopConfig.GoodsId;
        _itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(_itemId);
        // Shelf types without a case here leave the groups and texts as the previous refresh set
        // them.
        switch (_shopConfig.ShelfType)
        {
            case ShelfType.OffLineShelf:
                RefreshOffLine();
                break;
            case ShelfType.StudyQueueShelf:
                RefreshStudyQueue();
                break;
            case ShelfType.DiamondShelf:
                RefreshDiamond();
                break;
        }
    }

    /// <summary>
    /// 离线收益
    /// </summary>
    private void RefreshOffLine()
    {
        // Every layout sets all five groups explicitly, so a refresh with a different shelf type
        // never keeps groups from the last one.
        _diamondImage.gameObject.SetActive(false);
        _diamondFunctionTips.gameObject.SetActive(false);
        _functionTips.gameObject.SetActive(true);
        _image.gameObject.SetActive(true);
        _tips.gameObject.SetActive(true);
        _imgIcon.SetSprite(_itemConfig.SuccessfulIcon);
        _functionTipsImage.SetSprite("T_ui_shop_pattern_002_3");
        _img.SetSprite("T_ui_shop_icon_003");
        _text.text = _itemConfig.Desc.Localize();
        // The offline bonus is shown in hours from the item's valid minutes: 120 minutes shows
        // +2H.
        _textFunction.text = $"Offline Limit <color=#C9FFA5>+{_itemConfig.ValidMinutes / 60}H</color>";
    }

    /// <summary>
    /// 研究队列
    /// </summary>
    private void RefreshStudyQueue()
    {
        _diamondImage.gameObject.SetActive(false);
        _diamondFunctionTips.gameObject.SetActive(false);
        _functionTips.gameObject.SetActive(true);
        _image.gameObject.SetActive(true);
        _tips.gameObject.SetActive(true);
        _imgIcon.SetSprite(_itemConfig.SuccessfulIcon);
        _functionTipsImage.SetSprite("T_ui_shop_pattern_002_2");
        _img.SetSprite("T_ui_shop_icon_004");
        _text.text = _itemConfig.Desc.Localize();
        // The research-queue bonus is the shop entry's goods quantity, not a value from the item
        // config.
        _textFunction.text = $"Researcher <color=#C9FFA5>+{_shopConfig.GoodsQuantity}</color>";
    }

    /// <summary>
    /// 钻石购买
    /// </summary>
    private void RefreshDiamond()
    {
        _functionTips.gameObject.SetActive(false);
        _diamondImage.gameObject.SetActive(true);
        // The diamond layout uses the item's normal icon instead of its success icon.
        _diamondIcon.SetSprite(_itemConfig.Icon);
        _diamondFunctionTips.gameObject.SetActive(true);
        _image.gameObject.SetActive(false);
        _tips.gameObject.SetActive(false);
        // The amount shown here is the same goods quantity passed to the reward animation on
        // close.
        _textDiamond.text = $"+{_shopConfig.GoodsQuantity}";
    }

    private void OnClickClose()
    {
        // The animation targets the diamond image under DiamondFunctionTips and receives the goods
        // quantity; Close runs in its completion callback, so the view stays open until the
        // animation finishes.
        GameSystemLocator.RewardAnimationSystem.PlayGoodsRewardAnimation(_shopConfig, CurrencyType.Diamond, _imgDiamond.rectTransform, () =>
        {
            Close();
        }, 400, _shopConfig.GoodsQuantity);
    }
}
