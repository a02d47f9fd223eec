/*
 * Shows a zone's timed rapid response mode as a button with a draining fill bar, an mm:ss
 * countdown and the player's soda count out of its regeneration cap. OnRefresh reads the remaining
 * time from ActivedZone, then OnUpdate counts it down locally each frame by GameTime.DeltaTime,
 * and resuming from a pause re-reads it from the zone. Clicking spends one soda item to start the
 * mode, or opens the currency exchange view when the player has none. ActivedZone must be assigned
 * before OnRefresh, OnUpdate or a click, because each of those paths reads it without a null
 * check.
 */
using AlkaidEngine;
using AlkaidEngine.Utility;
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RapidResponseModeWidget : UIWidget
{
    /// <summary>
    /// Item id of the soda consumed per activation, used both for counting and as the argument to
    /// the exchange view.
    /// </summary>
    private const int SODA_ITEM_ID = 7;

    private CanvasGroup _rootCanvasGroup;

    public Zone ActivedZone;

    /// <summary>
    /// Local copy of the zone's remaining seconds. It is decremented each frame rather than queried
    /// from the zone, and it is re-read on refresh, on activation and on unpause.
    /// </summary>
    private float _rapidResponseModeRemainTime;

    private Button _btnRapidResponseMode;
    private Image _imgProgressBackground;
    private Image _imgRapidResponseProgress;
    private Image _imgIcon;
    private TextMeshProUGUI _textSodaCount;

    private CanvasGroup _canvasGroupCountDown;
    private TextMeshProUGUI _textDurationCountDown;

    /// <summary>
    /// Shared builder reused by RefreshSoda and the countdown text, so the per-frame update does
    /// not build new strings.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    public override void BindScriptComponent()
    {
        _rootCanvasGroup = rectTransform.GetComponent<CanvasGroup>();
        _btnRapidResponseMode = FindChildComponent<Button>("m_btnRapidResponseMode");
        _imgProgressBackground = FindChildComponent<Image>("m_btnRapidResponseMode/m_imgProgressBackground");
        _imgRapidResponseProgress = FindChildComponent<Image>("m_btnRapidResponseMode/m_imgRapidResponseProgress");
        _imgIcon = FindChildComponent<Image>("m_btnRapidResponseMode/m_imgRapidResponseProgress/m_imgIcon");
        _textSodaCount = FindChildComponent<TextMeshProUGUI>("m_btnRapidResponseMode/m_imgRapidResponseProgress/m_textSodaCount");

        _canvasGroupCountDown = FindChildComponent<CanvasGroup>("m_canvasGroupCountDown");
        _textDurationCountDown = FindChildComponent<TextMeshProUGUI>("m_canvasGroupCountDown/m_textDurationCountDown");

        _btnRapidResponseMode.onClick.AddListener(OnClick_btnRapidResponseModeBtn);
    }

    /// <summary>
    /// Visibility is driven by CanvasGroup alpha and interactable rather than by deactivating the
    /// object, so the widget keeps updating. The recruited-staff check runs last, so a zone with no
    /// staff hides the widget even when the feature is unlocked.
    /// </summary>
    public override void OnRefresh()
    {
        if (GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameConfig.GameplayFeatureType.Power))
        {
            _rootCanvasGroup.alpha = 1f;
            _rootCanvasGroup.interactable = true;
            // Negative left time is clamped to zero, so the first progress update treats it as
            // expired.
            _rapidResponseModeRemainTime = ActivedZone.GetRapidResponseModeLeftTime();
            _rapidResponseModeRemainTime = Math.Max(0.0f, _rapidResponseModeRemainTime);

            UpdateRapidResponseModeProgress();
            RefreshSoda();
        }
        else
        {
            _rootCanvasGroup.alpha = 0f;
            _rootCanvasGroup.interactable = false;
        }

        if(ActivedZone.GetRecruitedStaffCount() == 0)
        {
            _rootCanvasGroup.alpha = 0f;
            _rootCanvasGroup.interactable = false;
        }
    }

    public override void RegisterEvent()
    {
        AddUIEvent(ItemEvent.OnSodaChanged, RefreshSoda);
        MonoEventDriver.AddOnApplicationPauseListener(OnApplicationPause);
    }

    public override void OnDestroy()
    {
        MonoEventDriver.RemoveOnApplicationPauseListener(OnApplicationPause);
    }


    private void OnClick_btnRapidResponseModeBtn()
    {
        // The soda check comes first, so with zero soda the exchange view opens even when the mode
        // is already running or unavailable.
        if (GameSystemLocator.PlayerSystem.GetItemCount(SODA_ITEM_ID) <= 0)
        {
            ModuleLocator.UI.ShowUI<ExchangeCurrencyView>(SODA_ITEM_ID);
            return;
        }

        if (ActivedZone.RapidResponseMode)
            return;

        if (!ActivedZone.IsRapidResponseModeAvailable())
            return;

        // The soda is removed only after both zone checks pass, so a refused start costs nothing.
        GameSystemLocator.PlayerSystem.RemoveItem(SODA_ITEM_ID, 1);
        ActivedZone.StartupRapidResponseMode();

        // Re-read after startup so the local countdown begins from the zone's fresh duration.
        _rapidResponseModeRemainTime = ActivedZone.GetRapidResponseModeLeftTime();
        _rapidResponseModeRemainTime = Math.Max(0, _rapidResponseModeRemainTime);
    }

    public override void OnUpdate()
    {
        UpdateRapidResponseModeProgress();
    }

    private void RefreshSoda()
    {
        var upLimit = GameBase.Singleton<ConfigProvider>.Instance.Tables.AutoRegenTable.Get(GameConfig.AutoRegenType.Soda).UpLimit;
        var soda = GameSystemLocator.PlayerSystem.GetItemCount(SODA_ITEM_ID);
        _sb.Clear();
        if(soda == 0)
        {
            _sb.Append("<color=#FF0000>0</color>");
            _sb.Append("/");
            _sb.Append(upLimit);
        }
        else
        {
            _sb.Append(soda);
            _sb.Append("/");
            _sb.Append(upLimit);
        }

        _textSodaCount.SetText(_sb);
    }

    /// <summary>
    /// Both the inactive and the expired case empty the bar and hide the countdown. The local timer
    /// is only decremented while the zone reports the mode as active.
    /// </summary>
    private void UpdateRapidResponseModeProgress()
    {
        if (!ActivedZone.RapidResponseMode)
        {
            _imgRapidResponseProgress.fillAmount = 0;

            _canvasGroupCountDown.alpha = 0;
            return;
        }

        _rapidResponseModeRemainTime-=GameTime.DeltaTime;
        if(_rapidResponseModeRemainTime <=0)
        {
            _imgRapidResponseProgress.fillAmount = 0;

            _canvasGroupCountDown.alpha = 0;
            return;
        }

        // Fill is the fraction of the configured soda duration that is left, e.g. 30 s left of 60
        // s gives 0.5.
        var percentage = _rapidResponseModeRemainTime / GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.SodaDurationTime;
        _imgRapidResponseProgress.fillAmount = percentage;

        _canvasGroupCountDown.alpha = 1;
        // Truncating division splits the seconds into minutes and seconds, e.g. 125.7 s gives 2
        // and 5, shown as "02:05".
        var minute = (long)(_rapidResponseModeRemainTime / 60);
        var second = (long)(_rapidResponseModeRemainTime % 60);

        _sb.Clear();
        _sb.Append(minute.ToString("00"));
        _sb.Append(":");
        _sb.Append(second.ToString("00"));
        _textDurationCountDown.SetText(_sb);
    }

    /// <summary>
    /// The timer is resynced from the zone only on resume and only while the mode runs, because the
    /// frame-based countdown does not advance while the app is paused.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
            return;
        if (!ActivedZone.RapidResponseMode)
            return;

        _rapidResponseModeRemainTime = ActivedZone.GetRapidResponseModeLeftTime();
    }
}
