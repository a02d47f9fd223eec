/*
 * Shows the player's currencies and hospital level in a top bar. BindScriptComponent finds each
 * child by path and wires its click. OnRefresh fills every slot from
 * GameSystemLocator.PlayerSystem. RegisterEvent subscribes per-slot refreshes, so each later
 * change redraws only the slot it concerns. A slot whose text is missing from the prefab is
 * skipped both on refresh and when events are registered, so the widget works on prefabs that
 * carry only some slots. Soda also runs a cancellable once-per-second countdown task held through
 * _cts, which each RefreshSoda restarts and OnDestroy cancels.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using System;
using System.Text;
using System.Threading;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyWidget : UIWidget
{
    private TextMeshProUGUI _textDepartmentName;
    private TextMeshProUGUI _textHospitalLevel;
    private Image _imgHospitalLevel;
    private Image _imgDepartment;
    private Button _btnHospital;
    private Image _imgCureReward;
    private TextMeshProUGUI _textCureReward;

    private CanvasGroup _dollarCanvasGroup;
    private TextMeshProUGUI _textDollar;
    private Image _imgDollarIcon;
    private RectTransform _rectDollarEffAnchor;
    private Button _btnDollar;

    private TextMeshProUGUI _textDiamond;
    private Image _imgDiamondIcon;
    private RectTransform _rectDiamondEffAnchor;
    private Button _btnDiamond;

    private CanvasGroup _sodaCanvasGroup;
    private TextMeshProUGUI _textSoda;
    private CanvasGroup _sodaCountDownCanvasGroup;
    private TextMeshProUGUI _textSodaCountDown;
    private Image _imgSodaIcon;
    private RectTransform _rectSodaEffAnchor;
    private Button _btnSoda;

    private CanvasGroup _staminaCanvasGroup;
    private TextMeshProUGUI _textStamina;
    private CanvasGroup _staminaCountDownCanvasGroup;
    private TextMeshProUGUI _textStaminaCountDown;
    private Button _btnStamina;

    public CanvasGroup _researchCanvasGroup;
    private TextMeshProUGUI _textResearchPoint;
    private Button _btnResearchPoint;
    /// <summary>
    /// Holds the running soda countdown. RefreshSoda cancels and disposes the previous source
    /// before creating a new one, so an older loop stops instead of writing the countdown text
    /// alongside the new one.
    /// </summary>
    private CancellationTokenSource _cts;

    /// <summary>
    /// Child paths are relative to this widget's root. The ?. on each AddListener lets a prefab
    /// omit a button. Fields used elsewhere without a null check, such as _imgDepartment and the
    /// canvas groups, must exist whenever the methods that use them run.
    /// </summary>
    public override void BindScriptComponent()
    {
        _textHospitalLevel = FindChildComponent<TextMeshProUGUI>("HospitalLevel/m_imgLevel/m_textLevel");
        _imgHospitalLevel = FindChildComponent<Image>("HospitalLevel/m_imgLevel");
        _imgDepartment = FindChildComponent<Image>("HospitalLevel/m_imgLevel/m_imgDepartment");
        _btnHospital = FindChildComponent<Button>("HospitalLevel/m_btnClick");
        _btnHospital?.onClick.AddListener(OnBtnHospitalClick);

        _imgCureReward = FindChildComponent<Image>("Coin/Icon");
        _textCureReward = FindChildComponent<TextMeshProUGUI>("Coin/m_textCurrencyValue");

        _dollarCanvasGroup = FindChildComponent<CanvasGroup>("Dollar");
        _textDollar = FindChildComponent<TextMeshProUGUI>("Dollar/m_textCurrencyValue");
        _imgDollarIcon = FindChildComponent<Image>("Dollar/Icon");
        _rectDollarEffAnchor = FindChildComponent<RectTransform>("Dollar/Icon/m_rectEffAnchor");
        _btnDollar = FindChildComponent<Button>("Dollar/m_btnClick");
        _btnDollar?.onClick.AddListener(OnBtnDollarClick);

        _textDiamond = FindChildComponent<TextMeshProUGUI>("Diamond/m_textCurrencyValue");
        _imgDiamondIcon = FindChildComponent<Image>("Diamond/Icon");
        _rectDiamondEffAnchor = FindChildComponent<RectTransform>("Diamond/Icon/m_rectEffAnchor");
        _btnDiamond = FindChildComponent<Button>("Diamond/m_btnClick");
        _btnDiamond?.onClick.AddListener(OnBtnDiamondClick);

        _sodaCanvasGroup = FindChildComponent<CanvasGroup>("Soda");
        _textSoda = FindChildComponent<TextMeshProUGUI>("Soda/m_textCurrencyValue");
        _sodaCountDownCanvasGroup = FindChildComponent<CanvasGroup>("Soda/m_canvasGroup");
        _textSodaCountDown = FindChildComponent<TextMeshProUGUI>("Soda/m_canvasGroup/m_textSodaRecoverTime");
        _imgSodaIcon = FindChildComponent<Image>("Soda/Icon");
        _rectSodaEffAnchor = FindChildComponent<RectTransform>("Soda/Icon/m_rectEffAnchor");
        _btnSoda = FindChildComponent<Button>("Soda/m_btnClick");
        _btnSoda?.onClick.AddListener(OnBtnSodaClick);

        _staminaCanvasGroup = FindChildComponent<CanvasGroup>("Stamina");
        _textStamina = FindChildComponent<TextMeshProUGUI>("Stamina/m_textCurrencyValue");
        _staminaCountDownCanvasGroup = FindChildComponent<CanvasGroup>("Stamina/m_canvasGroup");
        _textStaminaCountDown = FindChildComponent<TextMeshProUGUI>("Stamina/m_canvasGroup/m_textStaminaRecoverTime");
        _btnStamina = FindChildComponent<Button>("Stamina/m_btnClick");
        _btnStamina?.onClick.AddListener(OnBtnStaminaClick);

        _researchCanvasGroup = FindChildComponent<CanvasGroup>("ResearchPoint");
        _textResearchPoint = FindChildComponent<TextMeshProUGUI>("ResearchPoint/m_textCurrencyValue");
        _btnResearchPoint = FindChildComponent<Button>("ResearchPoint/m_btnClick");
        _btnResearchPoint?.onClick.AddListener(OnBtnSearchPointClick);
    }

    /// <summary>
    /// Shows and enables the research point slot. The stamina slot is set to alpha 0 both here and
    /// in CloseResearchPoint, and its interactable and raycast flags are left unchanged.
    /// </summary>
    public void OpenResearchPoint()
    {
        _researchCanvasGroup.alpha = 1;
        _researchCanvasGroup.interactable = true;
        _researchCanvasGroup.blocksRaycasts = true;
        _staminaCanvasGroup.alpha = 0f;
    }

    public void CloseResearchPoint()
    {
        _researchCanvasGroup.alpha = 0f;
        _researchCanvasGroup.interactable = false;
        _researchCanvasGroup.blocksRaycasts = false;
        _staminaCanvasGroup.alpha = 0f;
    }

    /// <summary>
    /// OpenDollar and CloseDollar set all three CanvasGroup flags together, so a hidden dollar slot
    /// is invisible and also stops receiving clicks.
    /// </summary>
    public void OpenDollar()
    {
        _dollarCanvasGroup.alpha = 1f;
        _dollarCanvasGroup.interactable = true;
        _dollarCanvasGroup.blocksRaycasts = true;
    }

    public void CloseDollar()
    {
        _dollarCanvasGroup.alpha = 0f;
        _dollarCanvasGroup.interactable = false;
        _dollarCanvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// Full redraw of every slot. The handlers added in RegisterEvent later call the same per-slot
    /// methods one at a time, so each of them must work on its own.
    /// </summary>
    public override void OnRefresh()
    {
        RefreshHospitalLevel();
        RefreshCoinIcon();
        RefreshCoin();
        RefreshDollar();
        RefreshDiamond();
        RefreshResearchPoint();
        RefreshSoda();
        RefreshButtonByGameFeature();
    }

    /// <summary>
    /// Each subscription is added only if its slot's text exists, so a prefab without that slot
    /// gets no handler for it. The feature-unlock handler is registered in every case because it
    /// reaches buttons through ?. and RefreshSoda checks its own text.
    /// </summary>
    public override void RegisterEvent()
    {
        if (_textCureReward != null)
        {
            // Coin has no dedicated change event; it listens to every item add, and OnItemAdd
            // filters down to the current map's cured-reward item.
            AddUIEvent<int, int>(ItemEvent.OnItemAdd, OnItemAdd);
        }

        if (_textDollar != null)
        {
            AddUIEvent(ItemEvent.OnGoldChanged, RefreshDollar);
        }

        if (_textDiamond != null)
        {
            AddUIEvent(ItemEvent.OnDiamondChanged, RefreshDiamond);
        }
        if (_textResearchPoint != null)
        {
            AddUIEvent(ItemEvent.OnResearchPointChanged, RefreshResearchPoint);
        }
        if (_textHospitalLevel != null)
        {
            AddUIEvent(HospitalEvent.OnHospitalLevelUp, RefreshHospitalLevel);
        }
        AddUIEvent<GameplayUnlockConfig>(HospitalEvent.GameplayFeatureUnlock, OnGamePlayFeatureUnlock);

        if (_textSoda != null)
        {
            AddUIEvent(ItemEvent.OnSodaChanged, RefreshSoda);
        }
    }

    private void RefreshHospitalLevel()
    {
        if (_textHospitalLevel == null)
        {
            return;
        }
        _textHospitalLevel.text = $"Lv.{GameSystemLocator.PlayerSystem.HospitalLevel}";
        int mapID = GameSystemLocator.PlayerSystem.CurMapID;
        // The current map ID is cast directly to IllnessProficiencyType to pick the department
        // icon, so map IDs and that enum's values must line up. For example, CurMapID 2 looks up
        // the entry for (IllnessProficiencyType)2.
        var config = Singleton<ConfigProvider>.Instance.Tables.IllnessProficiencyTypeTable.Get((IllnessProficiencyType)mapID);
        _imgDepartment.SetSprite(config.Icon);
    }

    private void RefreshCoin()
    {
        if (_textCureReward == null)
        {
            return;
        }
        _textCureReward.text = GameSystemLocator.PlayerSystem.Coin.ToString();
    }

    /// <summary>
    /// The coin slot's icon depends on the current map. MapConfig.CuredReward is an item ID, and
    /// its ItemConfigTable entry supplies the sprite. Only OnRefresh calls this method, so
    /// OnItemAdd updates the count but not the icon.
    /// </summary>
    private void RefreshCoinIcon()
    {
        if (_textCureReward == null)
        {
            return;
        }
        var mapConfig = GameSystemLocator.PlayerSystem.MapConfig;
        _imgCureReward.SetSprite(Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(mapConfig.CuredReward).Icon);
    }

    private void RefreshDollar()
    {
        if(_textDollar != null)
            _textDollar.text = GameSystemLocator.PlayerSystem.Gold.ToString();
    }

    private void RefreshDiamond()
    {
        if (_textDiamond != null)
            _textDiamond.text = GameSystemLocator.PlayerSystem.Diamond.ToString();
    }

    private void RefreshResearchPoint()
    {
        if (_textResearchPoint != null)
            _textResearchPoint.text = GameSystemLocator.PlayerSystem.ResearchPoint.ToString();
    }
    /// <summary>
    /// Reused on every countdown tick, so the mm:ss text is passed to TextMeshPro's SetText without
    /// building a new string each second.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();
    private void RefreshSoda()
    {
        if (_textSoda == null)
        {
            return;
        }

        // The soda slot's visibility follows the Soda feature unlock. Only alpha and interactable
        // change here; blocksRaycasts keeps whatever value it had.
        if (!GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.Soda))
        {
            _sodaCanvasGroup.alpha = 0;
            _sodaCanvasGroup.interactable = false;
        }
        else
        {
            _sodaCanvasGroup.alpha = 1;
            _sodaCanvasGroup.interactable = true;
        }

        long curSoda = GameSystemLocator.PlayerSystem.Soda;
        var config = Singleton<ConfigProvider>.Instance.Tables.AutoRegenTable.Get(AutoRegenType.Soda);
        // Shows current over cap, for example 7/20. The countdown is hidden once Soda reaches or
        // exceeds UpLimit; below the cap it is shown and a fresh countdown task is started.
        _textSoda.text = $"{curSoda}/{config.UpLimit}";
        if (config.UpLimit <= curSoda)
        {
            _sodaCountDownCanvasGroup.alpha = 0f;
        }
        else
        {
            _sodaCountDownCanvasGroup.alpha = 1f;
            // Because every OnSodaChanged event lands here, each change while below the cap
            // cancels the previous loop and restarts the countdown from the latest regen
            // timestamp.
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = new CancellationTokenSource();
            RefreshSodaTask(_cts.Token).Forget();
        }
    }

    private void RefreshButtonByGameFeature()
    {
        GameplayFeatureUnlockSystem featureUnlockCache = GameSystemLocator.GameplayFeatureUnlockSystem;
        // Gold and diamond buttons share the UnlockShop unlock. The soda button follows
        // ExchangeSoda, while the soda slot itself follows Soda in RefreshSoda.
        var isUnlock = featureUnlockCache.IsUnlock(GameplayFeatureType.UnlockShop);
        _btnDollar?.gameObject.SetActive(isUnlock);
        _btnDiamond?.gameObject.SetActive(isUnlock);


        isUnlock = featureUnlockCache.IsUnlock(GameplayFeatureType.ExchangeSoda);
        _btnSoda?.gameObject.SetActive(isUnlock);
    }

    /// <summary>
    /// Closes every UI except GameMainView before opening DepartmentLevelRewardView, so the reward
    /// view opens over the main view alone.
    /// </summary>
    private void OnBtnHospitalClick()
    {
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();
        ModuleLocator.UI.ShowUI<DepartmentLevelRewardView>();
    }

    private void OnBtnDollarClick()
    {
        ModuleLocator.UI.ShowUI<ShopView>(ResourceType.Gold);
    }

    private void OnBtnDiamondClick()
    {
        ModuleLocator.UI.ShowUI<ShopView>(ResourceType.Diamond);
    }

    private void OnBtnSearchPointClick()
    {
    }

    private void OnBtnSodaClick()
    {
        ModuleLocator.UI.ShowUI<ExchangeCurrencyView>(CurrencyType.Soda);
    }

    private void OnBtnStaminaClick()
    {
        
    }

    /// <summary>
    /// Stops any soda countdown still running, so the loop does not keep writing to this widget's
    /// text after it is destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        _cts?.Cancel();
        _cts?.Dispose();
    }

    /// <summary>
    /// Redraws the time left until the next soda regen once per second. It stops when the token is
    /// cancelled or when soda reaches the cap. The config is read once at start, so the loop uses
    /// that config for every tick.
    /// </summary>
    private async UniTaskVoid RefreshSodaTask(CancellationToken clt)
    {
        var config = Singleton<ConfigProvider>.Instance.Tables.AutoRegenTable.Get(AutoRegenType.Soda);
        // Integer division truncates. For example, 300000 becomes 300 seconds and 1500 becomes 1.
        int intervalSeconds = config.RegenerationInterval / 1000;
        while (!clt.IsCancellationRequested)
        {
            _sb.Clear();
            var currSoda = GameSystemLocator.PlayerSystem.Soda;
            // Checked on every tick because soda may reach the cap between ticks. Hiding the
            // countdown and breaking ends the loop without any cancellation.
            if (config.UpLimit <= currSoda)
            {
                _sodaCountDownCanvasGroup.alpha = 0f;
                break;
            }
            var preRegenTime = GameSystemLocator.AutoRegenSystem.GetAutoRegenTimeStamps(AutoRegenType.Soda);
            var preRegenSeconds = TimeUtil.GetCurrentTimestampInSeconds() - preRegenTime;
            // Remaining seconds are the interval minus the time since the last regen timestamp.
            // For example, an interval of 300 with the last regen 75 s ago gives 225, which the
            // minute/second split below shows as 03:45.
            var timeSeconds = intervalSeconds - preRegenSeconds;
            var minute = timeSeconds / 60;
            var second = timeSeconds % 60;
            _sb.Append(minute.ToString("00"));
            _sb.Append(":");
            _sb.Append(second.ToString("00"));
            _textSodaCountDown.SetText(_sb);
            // Passing the token lets a cancellation end the one-second wait immediately, instead
            // of after it finishes.
            await UniTask.Delay(1000, cancellationToken: clt);
        }
    }

    /// <summary>
    /// Refreshes the coin count only when the added item is the current map's cured-reward item.
    /// The count argument is not used because the total is read again from PlayerSystem.Coin.
    /// </summary>
    private void OnItemAdd(int itemID, int count)
    {
        if (itemID == GameSystemLocator.PlayerSystem.MapConfig.CuredReward)
        {
            RefreshCoin();
        }
    }
    
    /// <summary>
    /// Turns on only the controls tied to the feature just unlocked; as in RefreshButtonByGameFeature,
    /// a button the prefab lacks is skipped.
    /// </summary>
    private void OnGamePlayFeatureUnlock(GameplayUnlockConfig config)
    {
        switch (config.Id)
        {
            case GameplayFeatureType.Soda:
                RefreshSoda();
                break;
            case GameplayFeatureType.UnlockShop:
                _btnDollar?.gameObject.SetActive(true);
                _btnDiamond?.gameObject.SetActive(true);
                break;
            case GameplayFeatureType.ExchangeSoda:
                _btnSoda?.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Returns the world position where reward fly-in effects should land. Currencies with no
    /// anchor return Vector3.zero, and SilverCoin is one of them.
    /// </summary>
    public Vector3 GetIconPosByCurrency(CurrencyType currencyType)
    {
        switch (currencyType)
        {
            case CurrencyType.Diamond:
                return _rectDiamondEffAnchor.position;
            case CurrencyType.Gold:
                return _rectDollarEffAnchor.position;
            case CurrencyType.Reputation:
                return _imgHospitalLevel.transform.position;
            default:
                return Vector3.zero;
        }
    }
    
    /// <summary>
    /// Unlike GetIconPosByCurrency, this also maps SilverCoin, to the cured-reward icon. Other
    /// currencies return null.
    /// </summary>
    public GameObject GetIconGameObjectByCurrency(CurrencyType currencyType)
    {
        switch (currencyType)
        {
            case CurrencyType.Diamond:
                return _imgDiamondIcon.gameObject;
            case CurrencyType.Gold:
                return _imgDollarIcon.gameObject;
            case CurrencyType.Reputation:
                return _imgHospitalLevel.gameObject;
            case CurrencyType.SilverCoin:
                return _imgCureReward.gameObject;
            default:
                return null;
        }
    }
}
