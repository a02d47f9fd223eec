/*
 * Shows a timed speech bubble that follows a world transform, in one of two forms. The near form
 * shows a mood emoji, an optional icon and localized text picked from the config's text pool; the
 * far form lights one of seven prebuilt small bubbles. SetBubbleContent stores the spawn handle,
 * follow target, config and user data, resets the timer, picks the form from the camera's
 * far-layer flag and snaps the bubble onto the target. While enabled, OnLaterUpdate keeps the
 * bubble on the target until the target is gone or the configured duration passes, then restores
 * the handle and asks the bubble system to remove this widget.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AlkaidEngine;
using AlkaidEngine.Utility;
using DG.Tweening.Core;
using DG.Tweening;
using GameConfig;
using Random = AlkaidEngine.Utility.Random;

public class DialogBubbleWidget : MonoBehaviour
{
    private GameObject _goNearContent;
    private Image _imgBubbleEmoji;
    private Image _imgBubbleIcon;
    private TextMeshProUGUI _textContent;
    private GameObject _goFarContent;
    /// <summary>
    /// One slot per far-form child UP_SmallBubble_00 to UP_SmallBubble_06, indexed by casting
    /// DialogFarBubbleTriggerType to int, so every far type used must map to 0..6 or the lookup
    /// throws.
    /// </summary>
    private SmallBubble[] _smallBubbles = new SmallBubble[7];
    /// <summary>
    /// Handle this bubble was spawned from; it is restored on timeout or through Restore, and
    /// discarded in OnDestroy.
    /// </summary>
    private SpawnHandle _resHandle;
    private Transform _followTransform;
    private DialogBubbleConfig _config;
    private object _userData;
    /// <summary>
    /// Seconds since the last SetBubbleContent, summed from GameTime.DeltaTime and compared against
    /// the configured duration.
    /// </summary>
    private float _accumulateTime;
    /// <summary>
    /// Starts true and is passed by ref to the SetActive overload on every near refresh, alongside
    /// the icon's requested state.
    /// </summary>
    private bool _iconActiveState = true;

    /// <summary>
    /// Child references come from fixed hierarchy paths; if a child is renamed, Find returns null
    /// and the following .gameObject or GetComponent call throws.
    /// </summary>
    void Awake()
    {
        _goNearContent = transform.Find("m_goNearContent").gameObject;
        _imgBubbleEmoji = transform.Find("m_goNearContent/m_imgEmoji").GetComponent<Image>();
        _imgBubbleIcon = transform.Find("m_goNearContent/m_imgBubbleIcon").GetComponent<Image>();
        _textContent = transform.Find("m_goNearContent/m_textContent").GetComponent<TextMeshProUGUI>();
        _goFarContent = transform.Find("m_goFarContent").gameObject;
        InitSmallBubble();
    }

    /// <summary>
    /// Builds one SmallBubble per slot; the "0{0}" format gives two-digit names only while the
    /// index is below 10. Number text, cause icon and emoji are optional children and stay unset
    /// when absent, while the tween components are gathered from the whole bubble subtree for
    /// ActivateDoTween.
    /// </summary>
    private void InitSmallBubble()
    {
        for (int i = 0; i < _smallBubbles.Length; i++)
        {
            SmallBubble smallBubble = new SmallBubble();
            // This local shadows the component's transform, which is why the lookup goes through
            // this.transform.
            Transform transform = this.transform.Find(string.Format("m_goFarContent/UP_SmallBubble_0{0}", i));
            smallBubble.go = transform.gameObject;

            Transform child;
            child = transform.Find("Text_Number");
            if (child != null)
            {
                smallBubble._textNumber = child.GetComponent<TextMeshProUGUI>();
            }
            child = transform.Find("Icon_Cause");
            if (child != null)
            {
                smallBubble._imgCauseIcon = child.GetComponent<Image>();
            }
            child = transform.Find("Icon_Emoji");
            if (child != null)
            {
                smallBubble._imgEmoji = child.GetComponent<Image>();
            }
            smallBubble._doTweenComponent = smallBubble.go.GetComponentsInChildren<ABSAnimationComponent>();
            _smallBubbles[i] = smallBubble;
        }
    }

    /// <summary>
    /// Registers for the driver's late update so following and the timeout check run each frame
    /// only while the widget is enabled; OnDisable removes the listener.
    /// </summary>
    void OnEnable()
    {
        MonoEventDriver.AddLateUpdateListener(OnLaterUpdate);
    }

    void OnDisable()
    {
        if (ModuleLocator.Base != null)
        {
            MonoEventDriver.RemoveLateUpdateListener(OnLaterUpdate);
        }
    }
    
    /// <summary>
    /// Destruction discards the handle, whereas timeout and Restore hand it back with Restore.
    /// </summary>
    void OnDestroy()
    {
        _resHandle.Discard();
    }

    public void Restore()
    {
        _resHandle.Restore();
    }

    /// <summary>
    /// Re-renders the stored config and user data in near form, so SetBubbleContent must have run
    /// first (a null _config throws in RefreshNearContent); most texts are picked at random again
    /// and may differ from the line shown before.
    /// </summary>
    public void SwitchToNearLayer()
    {
        _goNearContent.SetActive(true);
        _goFarContent.SetActive(false);
        RefreshNearContent(_config, _userData);
    }

    /// <summary>
    /// Resets the timer so a reused bubble gets its full duration; the near or far form is chosen
    /// only here, and changes later only through SwitchToNearLayer. The final UpdateScreenPos puts
    /// the bubble on the target before its first late update.
    /// </summary>
    public void SetBubbleContent(SpawnHandle spawnHandle, DialogBubbleConfig config, Transform followtransform, object userData)
    {
        _accumulateTime = 0;
        _resHandle = spawnHandle;
        _followTransform = followtransform;
        _config = config;
        _userData = userData;
        if (GameSystemLocator.CameraSystem.InFarLayer)
        {
            _goNearContent.SetActive(false);
            _goFarContent.SetActive(true);
            RefreshFarContent(config, userData);
        }
        else
        {
            _goNearContent.SetActive(true);
            _goFarContent.SetActive(false);
            RefreshNearContent(config, userData);
        }
        UpdateScreenPos();
    }

    /// <summary>
    /// Sets the mood emoji from MoodTable, shows the icon with left-aligned text or hides it and
    /// centres the text, then fills the text by trigger type. The random cases index TextPool with
    /// the value from Random.GetRandom, so the pool needs at least one entry.
    /// </summary>
    private void RefreshNearContent(DialogBubbleConfig config, object userData)
    {
        ModdConfig moodConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MoodTable.Get(config.Mood);
        _imgBubbleEmoji.SetSprite(moodConfig.Icon);
        if (config.UseIcon)
        {
            _imgBubbleIcon.gameObject.SetActive(true, ref _iconActiveState);
            _textContent.alignment = TextAlignmentOptions.Left;
        }
        else
        {
            _imgBubbleIcon.gameObject.SetActive(false, ref _iconActiveState);
            _textContent.alignment = TextAlignmentOptions.Center;
        }
        // The expected userData type depends on Id: Zone for the check-in, waiting and default
        // cases, ZoneFunctionTypeConfig for Doubt, Patient for PreDoctor, and Facility for Angry,
        // Lost and NeedWaitingChair.
        switch (config.Id)
        {
            case DialogBubbleTriggerType.Checkin:
            case DialogBubbleTriggerType.WaitingZone:
            case DialogBubbleTriggerType.OnlyWaitingZone:
                {
                    // A hard cast, so any other userData type throws InvalidCastException; the
                    // second format argument is the queue position, e.g. 4 pending patients show
                    // 5, and only the first pool entry is used.
                    Zone zone = (Zone)userData;
                    _textContent.text = string.Format(ModuleLocator.Localization.GetString(config.TextPool[0]), zone.ZoneInstConfig.Name.Localize(), zone.PendingDTPatientList.Count + 1);
                    break;
                }
            case DialogBubbleTriggerType.WaitingSearchTreatment:
                // A fixed ellipsis; the text pool is not read for this type.
                _textContent.text = "...";
                break;
            case DialogBubbleTriggerType.WaitingAllocateDoctor:
                {
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    _textContent.text = ModuleLocator.Localization.GetString(config.TextPool[index]);
                    break;
                }
            case DialogBubbleTriggerType.Doubt:
                {
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    // With an as cast, a null or mismatched userData fails as a
                    // NullReferenceException when its members are read.
                    ZoneFunctionTypeConfig zoneFunTypeConfig = userData as ZoneFunctionTypeConfig;
                    _textContent.text = ModuleLocator.Localization.GetString(config.TextPool[index], zoneFunTypeConfig.Name.Localize());
                    _imgBubbleIcon.SetSprite(zoneFunTypeConfig.Icon);
                    break;
                }
            case DialogBubbleTriggerType.PreDoctor:
                {
                    Patient patient = userData as Patient;
                    _imgBubbleIcon.SetSprite(patient.Illness.Icon);
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    _textContent.text = string.Format(ModuleLocator.Localization.GetString(config.TextPool[index]), patient.Illness.Name);
                    break;
                }
            case DialogBubbleTriggerType.Wait:
                {
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    _textContent.text = ModuleLocator.Localization.GetString(config.TextPool[index]);
                    break;
                }
            case DialogBubbleTriggerType.PositiveAppraisal:
                {
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    _textContent.text = ModuleLocator.Localization.GetString(config.TextPool[index]);
                    break;
                }
            case DialogBubbleTriggerType.NegativeAppraisal:
                {
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    _textContent.text = ModuleLocator.Localization.GetString(config.TextPool[index]);
                    break;
                }
            case DialogBubbleTriggerType.Rage:
                {
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    _textContent.text = ModuleLocator.Localization.GetString(config.TextPool[index]);
                    break;
                }
            case DialogBubbleTriggerType.Angry:
            case DialogBubbleTriggerType.Lost:
                {
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    _textContent.text = ModuleLocator.Localization.GetString(config.TextPool[index]);
                    Facility facility = userData as Facility;
                    _imgBubbleIcon.SetSprite(facility.FacilityBaseInfoConfig.Icon);
                    break;
                }
            case DialogBubbleTriggerType.NeedWaitingChair:
                {
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    Facility facility = userData as Facility;
                    _textContent.text = string.Format(ModuleLocator.Localization.GetString(config.TextPool[index]), facility?.LocalizeName);
                    _imgBubbleIcon.SetSprite(facility.FacilityBaseInfoConfig.Icon);
                    break;
                }
            case DialogBubbleTriggerType.SearchNextSelect:
                {
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    Zone zone = userData as Zone;
                    // A null or non-Zone userData leaves the placeholder empty, because the
                    // null-conditional chain yields null and string.Format prints null as an empty
                    // string.
                    _textContent.text = string.Format(ModuleLocator.Localization.GetString(config.TextPool[index]), zone?.ZoneBaseInfo.TypeName.Localize());
                    break;
                }
            case DialogBubbleTriggerType.PatienceLossTerrible:
            case DialogBubbleTriggerType.Assign:
            case DialogBubbleTriggerType.AssignStop:
            // These three types and any unlisted Id share the zone-type text, with the same empty
            // placeholder when userData is not a Zone.
            default:
                {
                    int index = Random.GetRandom(0, config.TextPool.Count);
                    Zone zone = userData as Zone;
                    _textContent.text = string.Format(ModuleLocator.Localization.GetString(config.TextPool[index]), zone?.ZoneBaseInfo.TypeName.Localize());
                    break;
                }
        }
    }

    /// <summary>
    /// Hides all seven small bubbles first, so at most one is visible afterwards. The types listed
    /// at the end, and any Id with no case, leave everything hidden in the far form.
    /// </summary>
    private void RefreshFarContent(DialogBubbleConfig config, object userData)
    {
        foreach (var item in _smallBubbles)
        {
            item.SetActive(false);
        }
        switch (config.Id)
        {
            case DialogBubbleTriggerType.Checkin:
                {
                    Zone zone = (Zone)userData;
                    // Shows the queue number, e.g. "No.5" with four pending; this slot must have
                    // both Text_Number and Icon_Cause children, or the unset references throw
                    // here.
                    _smallBubbles[(int)DialogFarBubbleTriggerType.Checkin]._textNumber.text = "No." + (zone.PendingDTPatientList.Count + 1);
                    _smallBubbles[(int)DialogFarBubbleTriggerType.Checkin]._imgCauseIcon.SetSprite(zone.ZoneBaseInfo.BubbleIcon);
                    SetSmallBubble(DialogFarBubbleTriggerType.Checkin);
                    break;
                }
            case DialogBubbleTriggerType.Doubt:
                {
                    ZoneFunctionTypeConfig zoneFunTypeConfig = (ZoneFunctionTypeConfig)userData;
                    _smallBubbles[(int)DialogFarBubbleTriggerType.Doubt]._imgCauseIcon.SetSprite(zoneFunTypeConfig.Icon);
                    SetSmallBubble(DialogFarBubbleTriggerType.Doubt);
                    break;
                }
            case DialogBubbleTriggerType.PositiveAppraisal:
                {
                    SetSmallBubble(DialogFarBubbleTriggerType.PositiveAppraisal);
                    break;
                }
            case DialogBubbleTriggerType.NegativeAppraisal:
                {
                    SetSmallBubble(DialogFarBubbleTriggerType.NegativeAppraisal);
                    break;
                }
            case DialogBubbleTriggerType.Rage:
                {
                    SetSmallBubble(DialogFarBubbleTriggerType.Rage);
                    break;
                }
            case DialogBubbleTriggerType.NeedWaitingChair:
                {
                    SetSmallBubble(DialogFarBubbleTriggerType.NeedWaitingChair);
                    break;
                }
            case DialogBubbleTriggerType.PatienceLossTerrible:
                SetSmallBubble(DialogFarBubbleTriggerType.PatienceLossTerrible);
                break;
            case DialogBubbleTriggerType.WaitingZone:
            case DialogBubbleTriggerType.OnlyWaitingZone:
            case DialogBubbleTriggerType.WaitingSearchTreatment:
            case DialogBubbleTriggerType.WaitingAllocateDoctor:
            case DialogBubbleTriggerType.PreDoctor:
            case DialogBubbleTriggerType.Wait:
            case DialogBubbleTriggerType.Angry:
            case DialogBubbleTriggerType.Lost:
            case DialogBubbleTriggerType.Assign:
            case DialogBubbleTriggerType.AssignStop:
            case DialogBubbleTriggerType.SearchNextSelect:
                break;
        }
    }

    /// <summary>
    /// Shows the slot whose index equals the enum value and restarts its tweens through
    /// ActivateDoTween.
    /// </summary>
    private void SetSmallBubble(DialogFarBubbleTriggerType type)
    {
        int index = (int)type;
        _smallBubbles[index].SetActive(true);
        _smallBubbles[index].ActivateDoTween();
    }

    /// <summary>
    /// The configured duration is in milliseconds and is divided by 1000, e.g. 3000 gives 3
    /// seconds. Unity's null check also catches a destroyed target, and the return skips
    /// positioning once the bubble has been removed.
    /// </summary>
    private void OnLaterUpdate()
    {
        _accumulateTime += GameTime.DeltaTime;
        if (_followTransform == null || _accumulateTime > GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.BubbleDialogDuraTime / 1000f)
        {
            _resHandle.Restore();
            GameSystemLocator.DialogBubbleSystem.RemoveDialogBubble(this);
            return;
        }
        UpdateScreenPos();
    }

    /// <summary>
    /// Copies the world position only; despite the name, no screen-space conversion happens here.
    /// </summary>
    private void UpdateScreenPos()
    {
        if (_followTransform != null)
        {
            transform.position = _followTransform.position;
        }
    }
}
