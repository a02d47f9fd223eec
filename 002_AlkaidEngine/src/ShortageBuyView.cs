/*
 * Popup offering money and diamond shelves when the player runs short. BindMemberProperty creates
 * both shelves, then Init reads the smallest diamond pack size as minCount, and RefreshDiamond
 * hides the diamond shelf if the player already has that many diamonds. An OnItemAdd event re-runs
 * Init only, so the shelf's visibility is set just once, at bind time.
 */
using AlkaidEngine;
using GameBase;
using GameConfig;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_ShortageBuyView")]
public class ShortageBuyView : UIView
{
    int minCount;
    ShortMoneyShelfWidget _moneyShelf;
    ShortDiamondShelfWidget _diamondShelf;
    GameObject _content;
    private Button _btnClose;

    public override void BindScriptComponent()
    {
        _content = rectTransform.Find("ShelvesView/Viewport/Content").gameObject;
        _btnClose = FindChildComponent<Button>("m_btnClose");

        _btnClose.onClick.AddListener(OnClickClose);
    }

    public override void BindMemberProperty()
    {
        _moneyShelf = CreateWidget<ShortMoneyShelfWidget>(_content.transform, "_moneyShelf", true);
        _diamondShelf = CreateWidget<ShortDiamondShelfWidget>(_content.transform, "_diamondShelf", true);
        // Init must run before RefreshDiamond, because RefreshDiamond compares against minCount.
        Init();
        RefreshDiamond();
    }

    public override void RegisterEvent()
    {
        AddUIEvent<int, int>(ItemEvent.OnItemAdd, Init);
    }

    /// <summary>
    /// Takes GoodsQuantity from the first DiamondShelf entry only; if none exists minCount keeps its
    /// earlier value.
    /// </summary>
    private void Init(int id = 0,int coun = 0)
    {
        foreach (var shopConfig in Singleton<ConfigProvider>.Instance.Tables.ShopTable.DataList)
        {
            if(shopConfig.ShelfType == ShelfType.DiamondShelf)
            {
                minCount = shopConfig.GoodsQuantity;
                return;
            }
        }
    }

    private void RefreshDiamond()
    {
        // Owning minCount diamonds or more hides the diamond shelf; owning fewer shows it.
        if(GameSystemLocator.PlayerSystem.HasEnoughItem((int)CurrencyType.Diamond, minCount))
        {
            _diamondShelf.gameObject.SetActive(false);
        }
        else
        {
            _diamondShelf.gameObject.SetActive(true);
        }
    }

    private void OnClickClose()
    {
        Close();
    }
}
