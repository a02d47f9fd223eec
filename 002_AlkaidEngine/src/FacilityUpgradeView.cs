/*
 * Drives a two-tab upgrade panel for one zone. The facility tab lists the zone's facilities, shows
 * the selected facility's level, attributes, cost and lock reason, upgrades it, and also shows
 * zone experience and the zone upgrade. The staff tab lists the zone's staff and drives hiring,
 * training and promotion. OnRefresh reads the zone, and optionally a staff member or facility,
 * from UserDatas, picks a tab, fills the pooled facility widgets, chooses a default facility and
 * redraws the zone block. Details are rebuilt from the shared _activeFacility or _selectedStaff
 * whenever a selection, click or subscribed event changes them. Tabs switch by moving canvases
 * between layers and toggling their raycasters, and closing restores the camera size saved on
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GameConfig;
using Harerush.SDK;

[View(UILayer.Normal, "UP_FacilityUpgradeView", true, 120)]
public class FacilityUpgradeView : UIView
{
    /// <summary>
    /// The two tab toggles; the staff toggle is hidden in OnRefresh when the zone has no staff.
    /// </summary>
    private Toggle _facilityToggle;
    private Toggle _staffToggle;
    /// <summary>
    /// Badge on the staff toggle, shown only while the staff tab is off and some unrecruited staff
    /// member has all its dependency facilities built.
    /// </summary>
    private Image _imgWarning;
    /// <summary>
    /// Shared scratch list that each IsCanSelect... helper clears and refills, and that
    /// GetDefaultFacilitiesId then sorts and reads, so a helper must be read immediately after it
    /// runs.
    /// </summary>
    private List<int> _idList = new List<int>();
    /// <summary>
    /// Size of the facility widget pool built once in BindFacilityUpgradeView; a zone with more
    /// facilities than this shows no list, and raising it later does not grow an already built
    /// pool.
    /// </summary>
    public static int maxNumber = 20;
    /// <summary>
    /// Canvas and raycaster of the facility tab; their layer also tells OnItemAdd which tab is
    /// showing.
    /// </summary>
    private Canvas _facilityViewCanvas;
    private GraphicRaycaster _facilityViewRaycaster;
    private ScrollRect _scrollRect;
    private TextMeshProUGUI _costText;
    private TextMeshProUGUI _textFacilityStatus;
    private GameObject _levelTips;
    private Image _levelIcon;
    /// <summary>
    /// Zone passed in UserDatas[0] on every refresh; every block of both tabs reads it.
    /// </summary>
    private Zone _activeZone;
    /// <summary>
    /// Currently selected facility; it is reset when it belongs to another zone and replaced by the
    /// default pick in AddFacilityWidget.
    /// </summary>
    private Facility _activeFacility;
    private TextMeshProUGUI _zoneName;
    private TextMeshProUGUI _zoneRank;
    private TextMeshProUGUI _zoneExpProgressText;
    private GameObject _zoneLevelExp;
    private Image _zoneExpProgressBar;
    private GameObject _trainEffect;
    /// <summary>
    /// Width of the zone experience bar, used as the span over which the effect point travels from
    /// 0 to full experience.
    /// </summary>
    private float _expProgressBarLength;
    private Image _effectPoint;
    /// <summary>
    /// Starting x of the effect point, used as the origin added to the travelled span.
    /// </summary>
    private float _effectPosx;
    private Image _zoneExpProgressBarColor;
    private Button _zoneUpgradeBtn;
    private Image _imgZoneUpgrade;
    /// <summary>
    /// Shake and rotation animators on the zone upgrade button; they play their interactable states
    /// only while the zone can be upgraded.
    /// </summary>
    private Animator _animatorShake;
    private Animator _animatorRotation;
    /// <summary>
    /// Shows the "+N" reputation value of the next zone upgrade.
    /// </summary>
    private TextMeshProUGUI _textImproveCount;

    /// <summary>
    /// Widgets in display order for the current zone's facilities, a subset of the pool reordered
    /// by SortFacilityWidget.
    /// </summary>
    private List<FacilityItemWidget> _itemWidgets = new List<FacilityItemWidget>();
    /// <summary>
    /// Pre-created widgets, one per possible facility slot; index i of the pool is bound to
    /// facility i of the zone before sorting.
    /// </summary>
    private List<FacilityItemWidget> _itemWidgetPool = new List<FacilityItemWidget>(maxNumber);

    /// <summary>
    /// Last currency whose icon was put on the cost line, so the icon lookup is skipped while the
    /// currency stays the same; starts at Gold.
    /// </summary>
    private CurrencyType _lastedCurrencyType = CurrencyType.Gold;
    /// <summary>
    /// Reward widgets under the zone block; BindFacilityUpgradeView fills three of them, and slot 0
    /// always shows the zone's base function.
    /// </summary>
    private List<ZoneUpgradeRewardWidget> _zoneUpgradeRewardWidgets = new List<ZoneUpgradeRewardWidget>(5);
    /// <summary>
    /// Camera size saved on refresh and restored by OnClickClose.
    /// </summary>
    private float _defaultCameraSize = 10f;
    /// <summary>
    /// Id picked by GetDefaultFacilitiesId on the last AddFacilityWidget call.
    /// </summary>
    private int defaultId = 0;
    /// <summary>
    /// Warning type fetched for the active zone on refresh and passed to the warn tip widget.
    /// </summary>
    private WarningType _warningType;
    /// <summary>
    /// Which tab is shown, so OnSetVisible can reopen the same tab.
    /// </summary>
    private enum TabType
    {
        E_Facility = 0,
        E_Staff = 1
    }

    #region FacilityViewAttribute

    /// <summary>
    /// Icon name last applied to _facilityIcon, so the sprite is only reset when the selected
    /// facility's icon differs.
    /// </summary>
    private string _lastedFacilityIcon;
    private Image _facilityIcon;
    private TextMeshProUGUI _facilityLevel;
    private TextMeshProUGUI _facilityDesc;
    private TextMeshProUGUI _facilityUnlockCondition;
    private Button _btnLevelUp;

    private HorizontalLayoutGroup _costLayoutGroup;
    private Image _imgCoinIcon;
    private Image _zoneTypeIcon;

    /// <summary>
    /// Two attribute rows of the facility detail, acquired from MemoryPool at bind time and
    /// released in OnDestroy.
    /// </summary>
    private FacilityAttributeWidget _attributeWidget1;
    private FacilityAttributeWidget _attributeWidget2;

    private CurrencyWidget _currencyWidget;

    /// <summary>
    /// Zone effect widget, shown on refresh only while the zone is in rapid response mode, plus the
    /// warning tip and rapid response widgets.
    /// </summary>
    private ZoneUpgradeEffectWidget _zoneUpgradeEffectWidget;
    private ZoneWarnTipWidget _zoneWarnTipWidget;
    private RapidResponseModeWidget _rapidResponseModeWidget;

    #endregion

    #region RecruitmentViewAttribute

    /// <summary>
    /// Canvas and raycaster of the staff tab, switched against the facility canvas by the toggle
    /// handlers.
    /// </summary>
    private Canvas _staffViewCanvas;
    private GraphicRaycaster _staffViewGraphicRaycaster;

    private Image _staffIcon;
    private Image _staffNoIcon;
    private Image _jobMark;
    private Image _staffIconBg;
    private Image _staffRankCardBg;
    /// <summary>
    /// Name bar shown for recruited staff and placeholder shown for unavailable or hireable staff;
    /// exactly one of the two is active after each staff refresh.
    /// </summary>
    private GameObject _StaffInformationBar;
    private GameObject _NoStaffInformation;

    private TextMeshProUGUI _staffName;
    private TextMeshProUGUI _staffHireText;
    private Image _staffExpBarRoot;

    private Image _staffEffectPoint;
    /// <summary>
    /// Width of the staff experience bar, used as the span for the staff effect point.
    /// </summary>
    private float _StaffProgressBarLength;
    /// <summary>
    /// Origin added to the staff effect point's travelled span, captured once at bind time.
    /// </summary>
    private float _staffEffectPosx;
    private GameObject _effectExpBar;
    private Image _staffExpBar;
    private TextMeshProUGUI _staffExpText;
    private GameObject _starLevel;


    /// <summary>
    /// Container for the training button and experience bar; hidden only in the promote layout,
    /// where _btnPromote replaces it.
    /// </summary>
    private GameObject _expectPromoteObj;

    private Button _btnPromote;
    private Image _promoteIcon;
    private TextMeshProUGUI _promoteCost;
    private TextMeshProUGUI _promoteLockTip;
    private TextMeshProUGUI _promoteText;
    private Image _imgLevelIcon;

    /// <summary>
    /// Single staff attribute row, acquired from MemoryPool and released in OnDestroy.
    /// </summary>
    private StaffAttribute _staffAttribute1;
    private StaffAttribute _staffAttribute2;

    private Button _btnStaffOperate;
    private HorizontalLayoutGroup _staffCostLayoutGroup;
    private TextMeshProUGUI _staffCostText;
    private Image _staffCostIcon;
    private TextMeshProUGUI _operateTypeText;
    private TextMeshProUGUI _conditionText;
    private Image _imgCostBg;
    private Image _imgBtnWaring;
    private Image _imgStart0;
    private Image _imgStart1;
    private Image _imgStart2;
    private Image _imgStart3;
    private Image _imgStart4;
    private GameObject _onlockInfoRoot;

    // Staff Unlock Condition Info
    private StaffUnlockDependencyInfo[] _staffUnlockDependencyInfos = new StaffUnlockDependencyInfo[4];
    private ScrollRect _staffsScrollRect;

    /// <summary>
    /// Tab to restore when the view becomes visible again; OnRefresh resets it to the facility tab
    /// unless a staff member was passed in.
    /// </summary>
    private TabType _currentTabType;
    /// <summary>
    /// Staff member whose details are shown; set by RefreshStaffView's automatic pick or by
    /// OnStaffSelected.
    /// </summary>
    private Staff _selectedStaff;
    /// <summary>
    /// Staff list widgets, created on demand and reused across zones; extra widgets are hidden
    /// rather than destroyed.
    /// </summary>
    private List<RecruitmentItemWidget> _recruitmentItemWidgets = new List<RecruitmentItemWidget>();
    /// <summary>
    /// Six skill slots filled by RefreshSKillWidget.
    /// </summary>
    private List<StaffSkillWidget> _skillWidgets = new List<StaffSkillWidget>(6);
    /// <summary>
    /// Inner star images of the five star slots; the parent of each image is the slot itself, which
    /// RefreshStarList toggles separately.
    /// </summary>
    private List<Image> _starList = new List<Image>();
    /// <summary>
    /// Operate type cached when the staff details are refreshed; both the operate and promote
    /// buttons and the item-add handler read it instead of asking the staff member again.
    /// </summary>
    private StaffOperateType _staffOperateType;

    /// <summary>
    /// Animator on the staff detail block, switched between the level-up over, yes and no states by
    /// the staff layouts.
    /// </summary>
    private Animator _animStaffLevelUp;

    #endregion
    
    /// <summary>
    /// Looks up the fixed UI nodes by path, wires the toggles and binds both tabs; a renamed node
    /// in the prefab makes the matching Find return null here.
    /// </summary>
    public override void BindScriptComponent()
    {
        _levelTips = rectTransform.Find("FacilityViewCanvas/ZoneDesc/levelTips").gameObject;
        _levelIcon = rectTransform.Find("FacilityViewCanvas/ZoneDesc/levelTips/Image").GetComponent<Image>();
        _facilityToggle = rectTransform.Find("ToggleGroup/m_facilityToggle").GetComponent<Toggle>();
        _facilityToggle.onValueChanged.AddListener(OnFacilityToggleValueChanged);
        _staffToggle = rectTransform.Find("ToggleGroup/m_staffToggle").GetComponent<Toggle>();
        _staffToggle.onValueChanged.AddListener(OnStaffToggleValueChanged);
        _imgWarning = rectTransform.Find("ToggleGroup/m_staffToggle/m_imgWarning").GetComponent<Image>();

        _zoneTypeIcon = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneTypeIcon").GetComponent<Image>();

        BindFacilityUpgradeView();
        BindStaffViewCanvas();

        // Currency bar at the top, with its research point display turned off.
        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget", true);
        _currencyWidget.CloseResearchPoint();
    }

    /// <summary>
    /// Creates the effect, warning tip and rapid response child widgets by their node names.
    /// </summary>
    public override void BindMemberProperty()
    {
        _zoneUpgradeEffectWidget = CreateWidget<ZoneUpgradeEffectWidget>("ZoneUpgradeEffectWidget", true);
        _zoneWarnTipWidget = CreateWidget<ZoneWarnTipWidget>("ZoneWarnTipWidget", true);
        _rapidResponseModeWidget = CreateWidget<RapidResponseModeWidget>("m_widgetRapidResponseMode", true);
    }

    /// <summary>
    /// Reopens the last tab when shown so its layer, raycaster and content are reapplied; when
    /// hidden it clears the facility highlight in the scene.
    /// </summary>
    protected override void OnSetVisible(bool visible)
    {
        if (visible)
        {
            if (_currentTabType == TabType.E_Facility)
            {
                OnFacilityToggleValueChanged(true);
            }
            else
            {
                OnStaffToggleValueChanged(true);
            }
        }
        else
        {
            GameSystemLocator.FacilitySelectionEffectSystem.UnSelectFacility();
        }
    }

    /// <summary>
    /// Acts only on the toggle turning on, since the group also fires this with false for the
    /// toggle being turned off.
    /// </summary>
    private void OnFacilityToggleValueChanged(bool value)
    {
        if (value)
        {
            _currentTabType = TabType.E_Facility;
            // Layer 5 is Unity's UI layer and layer 2 is Ignore Raycast; together with the
            // raycaster flags this takes the other tab's canvas out of input, and OnItemAdd reads
            // the same layers.
            _facilityViewCanvas.gameObject.SetLayerRecursively(5);
            _facilityViewRaycaster.enabled = true;
            _staffViewCanvas.gameObject.SetLayerRecursively(2);
            _staffViewGraphicRaycaster.enabled = false;
            // Vector2.up is a normalized position of (0,1), which scrolls the facility list back
            // to the top.
            _scrollRect.normalizedPosition = Vector2.up;

            RefreshWarningImage();
        }
    }

    /// <summary>
    /// Mirror of the facility handler; also rebuilds the staff list and picks a default staff
    /// member each time the tab is turned on.
    /// </summary>
    private void OnStaffToggleValueChanged(bool value)
    {
        if (value)
        {
            _currentTabType = TabType.E_Staff;
            _facilityViewCanvas.gameObject.SetLayerRecursively(2);
            _facilityViewRaycaster.enabled = false;
            _staffViewCanvas.gameObject.SetLayerRecursively(5);
            _staffViewGraphicRaycaster.enabled = true;
            RefreshStaffView();

            RefreshWarningImage();
        }
    }

    /// <summary>
    /// Binds the facility tab: detail texts, cost line, zone block and experience bar, attribute
    /// rows, reward widgets and the pre-created facility item widgets.
    /// </summary>
    private void BindFacilityUpgradeView()
    {
        _facilityViewCanvas = rectTransform.Find("FacilityViewCanvas").GetComponent<Canvas>();
        _facilityViewRaycaster = rectTransform.Find("FacilityViewCanvas").GetComponent<GraphicRaycaster>();

        // The full-screen raycast background acts as the close button.
        Button btnClose = rectTransform.Find("BtnRaycastBg").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClickClose);

        _scrollRect = rectTransform.Find("FacilityViewCanvas/FacilitiesView").GetComponent<ScrollRect>();

        _textImproveCount = FindChildComponent<TextMeshProUGUI>("FacilityViewCanvas/ZoneDesc/levelTips/m_textImproveCount");

        _btnLevelUp = rectTransform.Find("FacilityViewCanvas/UpgradeDesc/BtnLevelUp").GetComponent<Button>();
        _btnLevelUp.onClick.AddListener(OnLevelUpBtnClick);
        _costText = rectTransform.Find("FacilityViewCanvas/UpgradeDesc/BtnLevelUp/FacilityBuild/CostLayoutGroup/TextCost")
            .GetComponent<TextMeshProUGUI>();

        _costLayoutGroup = rectTransform.Find("FacilityViewCanvas/UpgradeDesc/BtnLevelUp/FacilityBuild/CostLayoutGroup")
            .GetComponent<HorizontalLayoutGroup>();

        _imgCoinIcon = rectTransform.Find("FacilityViewCanvas/UpgradeDesc/BtnLevelUp/FacilityBuild/CostLayoutGroup/CoinIcon")
            .GetComponent<Image>();
        _textFacilityStatus = rectTransform.Find("FacilityViewCanvas/UpgradeDesc/BtnLevelUp/FacilityBuild/TextFacilityStatus")
            .GetComponent<TextMeshProUGUI>();

        _zoneName = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneTitle/ZoneInfor/ZoneName")
            .GetComponent<TextMeshProUGUI>();
        _zoneRank = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneTitle/ZoneInfor/ZoneRank")
            .GetComponent<TextMeshProUGUI>();
        _zoneLevelExp = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneTitle/ZoneLevelExp").gameObject;
        _zoneExpProgressText = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneTitle/ZoneLevelExp/ZoneExp/ExpProgressText")
            .GetComponent<TextMeshProUGUI>();
        _zoneExpProgressBar = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneTitle/ZoneLevelExp/ZoneExp/ExpProgressBar")
            .GetComponent<Image>();
        _effectPoint = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneTitle/ZoneLevelExp/ZoneExp/ExpProgressBar/EffectPoint")
            .GetComponent<Image>();
        _trainEffect = rectTransform.Find(
                "FacilityViewCanvas/ZoneDesc/ZoneTitle/ZoneLevelExp/ZoneExp/ExpProgressBar/EffectPoint/Canvas_ZoneEscalate_02")
            .gameObject;
        // The effect point's starting local x and the bar's width are captured once at bind time
        // and reused as the origin and span for the effect point.
        _effectPosx = _effectPoint.rectTransform.anchoredPosition.x;
        _expProgressBarLength = _zoneExpProgressBar.rectTransform.sizeDelta.x;

        _zoneExpProgressBarColor = rectTransform.Find(
                "FacilityViewCanvas/ZoneDesc/ZoneTitle/ZoneLevelExp/ZoneExp/ExpProgressBar/ExpProgressBarColor")
            .GetComponent<Image>();
        _imgZoneUpgrade = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneUpgradeBtn/m_imgZoneUpgrade").GetComponent<Image>();
        _zoneUpgradeBtn = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneUpgradeBtn").GetComponent<Button>();
        _zoneUpgradeBtn.onClick.AddListener(OnZoneUpgradeButtonClick);

        _animatorShake = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneUpgradeBtn/m_imgZoneUpgrade").GetComponent<Animator>();
        // Starts the upgrade button in its idle animation until UpdateZoneBlock finds enough
        // experience.
        _animatorShake.Play("AS_Idle");

        _animatorRotation = rectTransform.Find("FacilityViewCanvas/ZoneDesc/ZoneUpgradeBtn/UpgradeBtnLightBg").GetComponent<Animator>();
        _animatorRotation.StopPlayback();

        _facilityIcon = rectTransform.Find("FacilityViewCanvas/UpgradeDesc/FacilityIcon").GetComponent<Image>();
        _facilityLevel = rectTransform.Find("FacilityViewCanvas/UpgradeDesc/img_LevelBg/FacilityLevel")
            .GetComponent<TextMeshProUGUI>();
        _facilityDesc = rectTransform.Find("FacilityViewCanvas/UpgradeDesc/FacilityDesc").GetComponent<TextMeshProUGUI>();
        _facilityUnlockCondition = rectTransform.Find("FacilityViewCanvas/UpgradeDesc/BtnLevelUp/ConditionText")
            .GetComponent<TextMeshProUGUI>();

        // Attribute rows come from MemoryPool and are bound to FacilityAttribute1 and
        // FacilityAttribute2 by index.
        _attributeWidget1 = MemoryPool.Acquire<FacilityAttributeWidget>();
        BindFacilityAttributeComponent(_attributeWidget1, 1);

        _attributeWidget2 = MemoryPool.Acquire<FacilityAttributeWidget>();
        BindFacilityAttributeComponent(_attributeWidget2, 2);

        // Three reward widgets for nodes ZoneUpgradeReward0 to 2; the separator is hidden on the
        // first so it only appears between entries.
        for (int i = 0; i < 3; i++)
        {
            ZoneUpgradeRewardWidget zoneUpgradeRewardWidget = MemoryPool.Acquire<ZoneUpgradeRewardWidget>();
            zoneUpgradeRewardWidget.BindScriptComponent(rectTransform.Find($"FacilityViewCanvas/ZoneDesc/ZoneUpgradeCont/ZoneUpgradeReward{i}"));
            zoneUpgradeRewardWidget._imgSeparation.gameObject.SetActive(i != 0);
            _zoneUpgradeRewardWidgets.Add(zoneUpgradeRewardWidget);
        }

        // Pre-creates maxNumber item widgets under the scroll content; AddFacilityWidget later
        // binds and hides them instead of creating new ones.
        for (var i = 0; i < maxNumber; i++)
        {
            FacilityItemWidget facilityItem = CreateWidgetByPath<FacilityItemWidget>(_scrollRect.content, UINames.UP_FacilityItemWidget);
            _itemWidgetPool.Add(facilityItem);
        }
    }

    /// <summary>
    /// Fills a widget's root, icon, name and value from the FacilityAttribute{index} node; index
    /// must match a node in the prefab.
    /// </summary>
    private void BindFacilityAttributeComponent(AttributeWidget widget, int attributeIndex)
    {
        widget.Root = rectTransform.Find($"FacilityViewCanvas/UpgradeDesc/FacilityAttribute{attributeIndex}").gameObject;
        widget.Icon = rectTransform.Find($"FacilityViewCanvas/UpgradeDesc/FacilityAttribute{attributeIndex}/Icon")
            .GetComponent<Image>();
        widget.Name = rectTransform.Find($"FacilityViewCanvas/UpgradeDesc/FacilityAttribute{attributeIndex}/Name")
            .GetComponent<TextMeshProUGUI>();
        widget.Value = rectTransform.Find($"FacilityViewCanvas/UpgradeDesc/FacilityAttribute{attributeIndex}/Value")
            .GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Expects UserDatas[0] to be a Zone; an optional UserDatas[1] of Staff or Facility selects the
    /// tab to open on.
    /// </summary>
    public override void OnRefresh()
    {
        // Saves the camera's maximum size for OnClickClose and zooms to size 8 while the panel is
        // open.
        _defaultCameraSize = GameSystemLocator.CameraSystem.MaxCameraSize;
        GameSystemLocator.CameraSystem.CameraSize = 8;

        // Both experience effects are hidden on each refresh and only shown again by an upgrade or
        // training click.
        _trainEffect.SetActive(false);
        _effectExpBar.SetActive(false);
        _activeZone = (Zone)UserDatas[0];
        // Keeps the previous selection only when it belongs to the zone now shown.
        if (_activeFacility?.Zone != _activeZone)
        {
            _activeFacility = null;
        }

        _staffToggle.gameObject.SetActive(_activeZone.Staff.Count > 0);

        _currentTabType = TabType.E_Facility;
        if (UserDatas.Length > 1)
        {
            // Setting isOn only raises onValueChanged when the value changes, so each case also
            // calls the handler directly to rebuild the tab even if that toggle was already on.
            switch (UserDatas[1])
            {
                case Staff staff:
                    _selectedStaff = staff;
                    _staffToggle.isOn = true;
                    _currentTabType = TabType.E_Staff;
                    OnStaffToggleValueChanged(true);
                    // RefreshStaffView, called by the toggle handler, picks its own default staff
                    // member; this call then replaces it with the staff member that was passed in.
                    OnStaffSelected(staff.Index);
                    break;
                case Facility facility:
                    _activeFacility = facility;
                    _facilityToggle.isOn = true;
                    OnFacilityToggleValueChanged(true);
                    break;
                default:
                    _facilityToggle.isOn = true;
                    OnFacilityToggleValueChanged(true);
                    break;
            }
        }
        else
        {
            _facilityToggle.isOn = true;
            OnFacilityToggleValueChanged(true);
        }


        _zoneTypeIcon.SetSprite(_activeZone.ZoneBaseInfo.Icon);
        _warningType = GameSystemLocator.WarningMsgSystem.GetWarningTypeByZoneID(_activeZone.Id);
        
        _defaultCameraSize = GameSystemLocator.CameraSystem.MaxCameraSize;
        
        // Binds the item widgets and selects a default facility, which also draws the whole
        // facility detail.
        AddFacilityWidget();

        // The zone block and the rewards need the zone level, which may have changed since the
        // last time the panel was shown.
        UpdateZoneBlock();
        UpdateZoneUpgradeRewardWidgets();

        RefreshWarningImage();
        _currencyWidget.OnRefresh();
        _zoneWarnTipWidget.InitZoneId(_activeZone);
        SetWarningInfor(_activeZone.Id, _warningType);
        
        _zoneUpgradeEffectWidget.gameObject.SetActive(_activeZone.RapidResponseMode);
        _rapidResponseModeWidget.ActivedZone = _activeZone;
        _rapidResponseModeWidget.OnRefresh();
    }

    /// <summary>
    /// Facility upgrades and builds, item gains, recruits and zone warnings all redraw parts of the
    /// view while it is open.
    /// </summary>
    public override void RegisterEvent()
    {
        AddUIEvent<Facility>(FacilityEvent.OnFacilityUpgrade, OnFacilityStateChange);
        AddUIEvent<Facility>(FacilityEvent.OnFacilityBuilt, OnFacilityStateChange);
        AddUIEvent<int, int>(ItemEvent.OnItemAdd, OnItemAdd);
        AddUIEvent<Staff>(StaffEvent.OnStaffRecruit, OnStaffRecruit);
        AddUIEvent<int, WarningType>(ZoneEvent.AddWarning, SetWarningInfor);
    }

    private void SetWarningInfor(int zoeneId, WarningType warningType)
    {
        _zoneWarnTipWidget.SetWarningContent(zoeneId, warningType);
    }

    /// <summary>
    /// Only cost lines depend on item counts, so a gain redraws the cost of whichever tab sits on
    /// the UI layer; a facility at max level has no cost line to update.
    /// </summary>
    private void OnItemAdd(int itemID, int itemCount)
    {
        if (_facilityViewCanvas.gameObject.layer == 5)
        {
            if (!_activeFacility.IsMaxLevel())
            {
                UpdateFacilityCostInfo();
            }
        }
        else if (_staffViewCanvas.gameObject.layer == 5)
        {
            RefreshStaffViewCostInfo();
        }
    }

    /// <summary>
    /// Redraws every facility block for any upgraded or built facility, not only the selected one.
    /// </summary>
    private void OnFacilityStateChange(Facility facility)
    {
        UpdateZoneBlock();
        UpdateFacilityInfoBlock();
        UpdateAttributeBlock();
        UpdateViewByUpgradeCondition();


        // Level 1 means the facility was just built, which can change recommendations, unlock zone
        // functions and satisfy staff dependencies.
        if (facility.Level == 1)
        {
            RefreshRecommendState();
            UpdateZoneUpgradeRewardWidgets();
            RefreshWarningImage();
        }
    }

    /// <summary>
    /// Binds pool widgets 0..N-1 to the zone's N facilities in zone order, hides the rest, sorts
    /// the shown widgets and selects the default facility.
    /// </summary>
    private void AddFacilityWidget()
    {
        _itemWidgets.Clear();

        // With more facilities than pooled widgets it logs and returns, leaving _itemWidgets empty
        // and the previous selection in place.
        if (maxNumber < _activeZone.Facilities.Count)
        {
            Log.Error($"Zone id{_activeZone.Id} Outnumber Facilities {maxNumber}");
            return;
        }

        for (int i = 0; i < _activeZone.Facilities.Count; i++)
        {
            _itemWidgets.Add(_itemWidgetPool[i]);
            var widget = _itemWidgets[i];
            widget.Facility = _activeZone.Facilities[i];
            // Clicking an item widget calls OnSelectFacility with its facility id.
            widget.SelectBroadcast = OnSelectFacility;
        }

        for (var i = _activeZone.Facilities.Count; i < maxNumber; i++)
        {
            _itemWidgetPool[i].SetActive(false);
        }

        // 初始化设施顺序
        SortFacilityWidget();

        // GetDefaultFacilitiesId returns an id taken from this zone's facilities, so the loop
        // finds a match whenever the zone has facilities.
        defaultId = GetDefaultFacilitiesId();
        foreach (var item in _activeZone.Facilities)
        {
            if (item.Id == defaultId)
            {
                _activeFacility = item;
                break;
            }
        }

        OnSelectFacility(_activeFacility.Id);
    }

    /// <summary>
    /// Picks the lowest id from the first non-empty group: unlocked facilities marked Recommand,
    /// then unlocked ones that CanBuilt, then built ones below max level that can still upgrade;
    /// otherwise the zone's first facility. For example, with no recommended facility and CanBuilt
    /// ids 7 and 4, it returns 4.
    /// </summary>
    private int GetDefaultFacilitiesId()
    {
        if (IsCanSelectRecommandFromBuildable())
        {
            // Each helper refills _idList just before its true result, so sorting here orders that
            // helper's ids.
            _idList.Sort();
            return _idList[0];
        }
        if (IsCanSelectMinIdFromBuildable())
        {
            _idList.Sort();
            return _idList[0];
        }
        if (IsCanSelectMinIdFromUnderleveled())
        {
            _idList.Sort();
            return _idList[0];
        }
        // Fallback when no facility can be built or upgraded; this indexes [0], so the zone is
        // expected to have at least one facility.
        return _activeZone.Facilities[0].Id;
    }

    /// <summary>
    /// True when at least one facility is not build-locked and in the Recommand state; their ids
    /// are left in _idList.
    /// </summary>
    private bool IsCanSelectRecommandFromBuildable()
    {
        _idList.Clear();
        for (int i = 0; i < _activeZone.Facilities.Count; i++)
        {
            if (!_activeZone.Facilities[i].IsBuildLocked() &&
                _activeZone.Facilities[i].State== FacilityState.Recommand)
            {
                _idList.Add(_activeZone.Facilities[i].Id);
            }
        }
        if (_idList.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when at least one facility is not build-locked and in the CanBuilt state; their ids are
    /// left in _idList.
    /// </summary>
    private bool IsCanSelectMinIdFromBuildable()
    {
        _idList.Clear();
        for (int i = 0; i < _activeZone.Facilities.Count; i++)
        {
            if (!_activeZone.Facilities[i].IsBuildLocked() &&
                _activeZone.Facilities[i].State == FacilityState.CanBuilt)
            {
                _idList.Add(_activeZone.Facilities[i].Id);
            }
        }

        if (_idList.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when at least one facility is built, below max level and neither build- nor
    /// upgrade-locked; their ids are left in _idList.
    /// </summary>
    private bool IsCanSelectMinIdFromUnderleveled()
    {
        _idList.Clear();
        for (int i = 0; i < _activeZone.Facilities.Count; i++)
        {
            if (!_activeZone.Facilities[i].IsBuildLocked() &&
                _activeZone.Facilities[i].State == FacilityState.Built &&
                !_activeZone.Facilities[i].IsMaxLevel() &&
                !_activeZone.Facilities[i].IsUpgradeLocked())
            {
                _idList.Add(_activeZone.Facilities[i].Id);
            }
        }
        if (_idList.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Central facility selection path used by item clicks, the default pick and the staff
    /// dependency jump.
    /// </summary>
    private void OnSelectFacility(int facilityId)
    {
        _activeFacility = _activeZone.GetFacilityByID(facilityId);
        GameSystemLocator.FacilitySelectionEffectSystem.SelectFacility(_activeFacility);

        // Each item widget compares the id with its own facility to set its selected look.
        for (int i = 0; i < _itemWidgets.Count; i++)
        {
            _itemWidgets[i].OnFacilitySelect(facilityId);
        }

        UpdateAttributeBlock();
        // The unlock step enables the button, the upgrade step may disable it again, and the info
        // block then colours the cost from the button's final interactable state, so this order
        // fixes the colours shown.
        UpdateViewByUnlockCondition();
        UpdateViewByUpgradeCondition();
        UpdateFacilityInfoBlock();
    }


    /// <summary>
    /// Draws zone name, rank, experience bar and upgrade button state; at max level it hides the
    /// upgrade controls and stops early.
    /// </summary>
    private void UpdateZoneBlock()
    {
        _zoneName.text = _activeZone.ZoneInstConfig.Name.Localize();

        // Reads the button's interactable flag left by the previous call, so the "+N" reputation
        // of the current level's config is only rewritten while the upgrade was available.
        if (_zoneUpgradeBtn.interactable)
        {
            ZoneLevelConfig zoneLevelConfig =
                GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneLevelConfigTable.Get(_activeZone.ZoneBaseInfo.Id,
                    _activeZone.Level);

            _textImproveCount.text = "+" + zoneLevelConfig.Reputation;
        }

        if (_activeZone.IsMaxLevel())
        {
            _zoneRank.text = "Max";
            _zoneUpgradeBtn.gameObject.SetActive(false);
            _levelTips.SetActive(false);
            _zoneLevelExp.SetActive(false);
            return;
        }

        _zoneUpgradeBtn.gameObject.SetActive(true);
        _levelTips.SetActive(true);
        _zoneLevelExp.SetActive(true);
        _zoneRank.text = $"Lv.{_activeZone.Level}";

        int exp = _activeZone.Exp;
        int maxExp = _activeZone.MaxExp;

        _zoneExpProgressText.text = $"{exp}/{maxExp}";
        // Fill is the experience fraction, for example 30 of 120 experience gives 0.25.
        _zoneExpProgressBar.fillAmount = (float)exp / maxExp;

        _imgZoneUpgrade.ToggleGrayscale(exp < maxExp);
        // The zone can be upgraded once experience reaches the maximum; below that the button is
        // greyed and not clickable.
        _zoneUpgradeBtn.interactable = exp >= maxExp;

        if (exp >= maxExp)
        {
            _animatorShake.Play("AS_Interactable");
            _animatorRotation.Play("AS_InteractableRotation");
        }
        else
        {
            _animatorShake.Play("AS_Idle");
            _animatorRotation.StopPlayback();
        }
    }

    /// <summary>
    /// Updates the zone experience text and bar after a facility upgrade and moves the effect point
    /// to the end of the filled part.
    /// </summary>
    private void RefreshBarEffectPoint()
    {
        int exp = _activeZone.Exp;
        int maxExp = _activeZone.MaxExp;

        _zoneExpProgressText.text = $"{exp}/{maxExp}";
        _zoneExpProgressBar.fillAmount = (float)exp / maxExp;

        // The point moves by the filled fraction of the bar width from its bind-time origin; with
        // a 400-wide bar, origin -200 and 60 of 120 experience, x is 0.5 * 400 - 200 = 0.
        float posx = (float)exp / maxExp * _expProgressBarLength + _effectPosx;

        _effectPoint.rectTransform.anchoredPosition = new Vector2(posx, 0);
        SetEffectorPosition(_effectPoint.rectTransform);
    }

    /// <summary>
    /// Moves the glow effect under the given point, resets its local position and scales it by 5;
    /// it is turned off before the move and on after it, so it is enabled again at the new spot.
    /// </summary>
    private void SetEffectorPosition(RectTransform effectPoint)
    {
        _trainEffect.SetActive(false);
        _trainEffect.transform.SetParent(effectPoint);
        _trainEffect.transform.localPosition = Vector3.zero;
        _trainEffect.transform.localScale = new Vector3(5, 5, 5);
        _trainEffect.SetActive(true);
    }

    /// <summary>
    /// Draws icon, name, level, status word and cost for the selected facility; at max level it
    /// shows "Max" and hides the cost line.
    /// </summary>
    private void UpdateFacilityInfoBlock()
    {
        if (_activeFacility.FacilityBaseInfoConfig.Icon != _lastedFacilityIcon)
        {
            _lastedFacilityIcon = _activeFacility.FacilityBaseInfoConfig.Icon;
            _facilityIcon.SetSprite(_activeFacility.FacilityBaseInfoConfig.Icon);
        }

        _facilityDesc.text = _activeFacility.FacilityBaseInfoConfig.Name.Localize();

        if (_activeFacility.IsMaxLevel())
        {
            _textFacilityStatus.text = "Max";
            _costLayoutGroup.gameObject.SetActive(false);
            _facilityLevel.text = "Max";
            return;
        }

        _facilityLevel.text = $"Lv.{_activeFacility.Level}";

        _costLayoutGroup.gameObject.SetActive(true);

        // Built facilities show "Upgrade" and unbuilt ones show "Add" on the button.
        if (_activeFacility.HasBuilt())
        {
            _textFacilityStatus.text = "Upgrade";
        }
        else
        {
            _textFacilityStatus.text = "Add";
        }

        UpdateFacilityCostInfo();
    }

    /// <summary>
    /// Updates the cost icon, amount and colour; the colour depends on _btnLevelUp.interactable, so
    /// the unlock and upgrade condition steps must run first.
    /// </summary>
    private void UpdateFacilityCostInfo()
    {
        (CurrencyType currencyType, int cost) = _activeFacility.GetUpgradeCostInfo();
        if (_lastedCurrencyType != currencyType)
        {
            _lastedCurrencyType = currencyType;
            ItemConfig itemNameConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get((int)currencyType);
            _imgCoinIcon.SetSprite(itemNameConfig.Icon);
        }

        _costText.text = cost.ToCurrencyString();
        if (!_btnLevelUp.interactable)
        {
            // Grey text for a disabled button; the same RGB triple is used for every disabled cost
            // and status text in this view.
            _textFacilityStatus.color = new Color(33f / 255f, 33f / 255f, 33f / 255f);
            _costText.color = new Color(33f / 255f, 33f / 255f, 33f / 255f);
        }
        else
        {
            // Active text colour used across the view for enabled buttons.
            _textFacilityStatus.color = new Color(174f / 255f, 87f / 255f, 16f / 255f);
            _costText.color = new Color(174f / 255f, 87f / 255f, 16f / 255f);
        }

        // Red overrides either colour whenever the player holds less of the currency than the
        // cost.
        if (!GameSystemLocator.PlayerSystem.HasEnoughItem((int)currencyType, cost))
        {
            _costText.color = Color.red;
        }
    }

    /// <summary>
    /// An unlocked facility gets an enabled button and a cost line unless it is at max level; a
    /// build-locked one gets a disabled button, "Locked" and the first unmet unlock condition.
    /// </summary>
    private void UpdateViewByUnlockCondition()
    {
        if (!_activeFacility.IsBuildLocked())
        {
            _facilityUnlockCondition.enabled = false;
            _btnLevelUp.image.ToggleGrayscale(false);
            _btnLevelUp.interactable = true;

            _textFacilityStatus.color = new Color(174f / 255f, 87f / 255f, 16f / 255f);

            if (_activeFacility.IsMaxLevel())
            {
                return;
            }

            _costLayoutGroup.gameObject.SetActive(true);

            return;
        }

        _btnLevelUp.image.ToggleGrayscale(true);
        _btnLevelUp.interactable = false;
        _textFacilityStatus.text = "<color=#212121>Locked</color>";

        _costText.color = new Color(33f / 255f, 33f / 255f, 33f / 255f);
        _costLayoutGroup.gameObject.SetActive(false);
        _facilityUnlockCondition.enabled = true;
        FacilityUnlockCondition condition = _activeFacility.GetUnsatisfiedUnlockCondition();
        // Builds the hint from the condition type and its value; an unknown type leaves the
        // previous hint text in place.
        switch (condition.ConditionType)
        {
            case FacilityUnlockConditionType.HospitalLevel:
                _facilityUnlockCondition.text = $"Hospital Level {condition.ConditionValue} to unlock";
                break;
            case FacilityUnlockConditionType.RDlevel:
                _facilityUnlockCondition.text = $"RD Level {condition.ConditionValue} to unlock";
                break;
            case FacilityUnlockConditionType.ZoneLevel:
                _facilityUnlockCondition.text =
                    $"{_activeFacility.Zone.ZoneInstConfig.Name.Localize()} Lv.{condition.ConditionValue} to unlock";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unbuilt facilities are left to UpdateViewByUnlockCondition; built ones at max level or free
    /// to upgrade clear the hint, others get a disabled button and the first unmet upgrade
    /// condition.
    /// </summary>
    private void UpdateViewByUpgradeCondition()
    {
        if (_activeFacility.Level == 0)
        {
            return;
        }

        if (_activeFacility.IsMaxLevel() || !_activeFacility.IsUpgradeLocked())
        {
            _facilityUnlockCondition.enabled = false;
            _textFacilityStatus.color = new Color(174f / 255f, 87f / 255f, 16f / 255f);
            return;
        }

        _btnLevelUp.image.ToggleGrayscale(true);
        _btnLevelUp.interactable = false;
        _facilityUnlockCondition.enabled = true;
        _textFacilityStatus.text = "<color=#212121>Upgrade</color>";

        _costText.color = new Color(33f / 255f, 33f / 255f, 33f / 255f);

        FacilityUpgradeCondition condition = _activeFacility.GetUnsatisfiedUpgradeCondition();
        switch (condition.ConditionType)
        {
            case FacilityUpgradeConditionType.HospitalLevel:
                _facilityUnlockCondition.text = $"Hospital Level {condition.ConditionValue} to upgrade";
                break;
            case FacilityUpgradeConditionType.RDlevel:
                _facilityUnlockCondition.text = $"RD Level {condition.ConditionValue} to upgrade";
                break;
            case FacilityUpgradeConditionType.ZoneLevel:
                _facilityUnlockCondition.text =
                    $"{_activeFacility.Zone.ZoneInstConfig.Name.Localize()} Lv. {condition.ConditionValue} to upgrade";
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Both attribute rows are refreshed from the selected facility, with the row index telling the
    /// widget which attribute to show.
    /// </summary>
    private void UpdateAttributeBlock()
    {
        UpdateAttribute(_attributeWidget1, 1);
        UpdateAttribute(_attributeWidget2, 2);
    }

    private void UpdateAttribute(FacilityAttributeWidget widget, int attributeIndex)
    {
        widget.RefreshWidget(_activeFacility, attributeIndex);
    }

    /// <summary>
    /// Slot 0 shows the zone's base function; zone levels 1 to 4 are scanned, and each level whose
    /// config unlocks a function fills the next slot until the slots run out or DTFunctionTypeCount
    /// - 1 slots are filled. For example, with three slots and DTFunctionTypeCount 2, the first
    /// unlocking level fills slot 1 and slot 2 is hidden.
    /// </summary>
    private void UpdateZoneUpgradeRewardWidgets()
    {
        _zoneUpgradeRewardWidgets[0].UpdateWidget(_activeZone, _activeZone.ZoneBaseInfo.Function, 0, 0);
        int num = _zoneUpgradeRewardWidgets.Count;
        // Caps how many upgrade-unlocked functions are listed: one fewer than the zone's function
        // type count, since slot 0 already holds the base function.
        int defaultMaxTypeCount = _activeZone.DTFunctionTypeCount - 1;
        int index = 0;
        for (int i = 1; i <= 4; i++)
        {
            ZoneLevelConfig ZoneLevelConfigInfo =
                GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneLevelConfigTable.Get(_activeZone.ZoneBaseInfo.Id, i);
            if (ZoneLevelConfigInfo.UnlockFunction != ZoneFunctionType.None)
            {
                index++;
                if (index >= num)
                {
                    break;
                }

                _zoneUpgradeRewardWidgets[index].UpdateWidget(_activeZone, ZoneLevelConfigInfo.UnlockFunction,
                    ZoneLevelConfigInfo.Level, ZoneLevelConfigInfo.Reputation);

                if (index >= defaultMaxTypeCount)
                {
                    index = defaultMaxTypeCount;
                    break;
                }
            }
        }

        // Hides every slot after the last one filled; when no level unlocks a function, slots 1
        // and 2 are hidden.
        if (index < num - 1)
        {
            for (int i = index + 1; i < num; i++)
            {
                _zoneUpgradeRewardWidgets[i].HideWidget();
            }
        }
    }

    /// <summary>
    /// Looks for an unrecruited staff member whose dependency facilities are all built and stops at
    /// the first one found, so the flag is true when any such staff member exists.
    /// </summary>
    private void RefreshWarningImage()
    {
        bool hasLockedFacilityButNeedDependency = false;
        foreach (Staff item in _activeZone.Staff)
        {
            if (!item.IsRecruited)
            {
                hasLockedFacilityButNeedDependency = item.IsAllDependFacilityBuilt();
                if (hasLockedFacilityButNeedDependency)
                {
                    break;
                }
            }
        }

        _imgWarning.gameObject.SetActive(!_staffToggle.isOn && hasLockedFacilityButNeedDependency);
    }

    /// <summary>
    /// Does nothing for max level or locked facilities; if the player cannot pay it hands the
    /// shortfall to OnNotEnoughItem, otherwise it upgrades and then animates the zone experience
    /// bar.
    /// </summary>
    private void OnLevelUpBtnClick()
    {
        if (_activeFacility.IsMaxLevel())
        {
            return;
        }

        if (_activeFacility.IsBuildLocked())
        {
            return;
        }

        if (_activeFacility.IsUpgradeLocked())
        {
            return;
        }

        (CurrencyType currencyType, int cost) = _activeFacility.GetUpgradeCostInfo();

        if (!GameSystemLocator.PlayerSystem.HasEnoughItem((int)currencyType, cost))
        {
            GameSystemUtils.OnNotEnoughItem((int)currencyType, cost);
            return;
        }

        _activeFacility.Upgrade(currencyType, cost);

        RefreshBarEffectPoint();
    }

    /// <summary>
    /// Upgrades the zone and redraws the zone, rewards and facility detail, since a new zone level
    /// can lift facility unlock conditions.
    /// </summary>
    private void OnZoneUpgradeButtonClick()
    {
        ModuleLocator.Audio.Play(AlkaidEngine.AudioType.Effect, AudioName.AU_Sound_Zone_RankUP);
        _activeZone.Upgrade();
        UpdateZoneBlock();
        UpdateZoneUpgradeRewardWidgets();
        UpdateFacilityInfoBlock();
        UpdateViewByUnlockCondition();
        // Each item widget is told the zone id so it can redraw its own state after the level
        // change.
        for (int i = 0; i < _itemWidgets.Count; i++)
        {
            _itemWidgets[i].OnZoneUpgrade(_activeZone.Id);
        }
        
        _animatorShake.Play("AS_Idle");
        _animatorRotation.StopPlayback();
        
        // Plays the reward animation from the level icon in the zone block.
        GameSystemLocator.RewardAnimationSystem.AddItem(
            this, _levelIcon.rectTransform, 3, 1);
        _zoneUpgradeEffectWidget.SetEffectActive();
    }

    /// <summary>
    /// Hides the panel and restores the camera size saved in OnRefresh.
    /// </summary>
    public void OnClickClose()
    {
        Hide();
        GameSystemLocator.CameraSystem.CameraSize = _defaultCameraSize;
    }

    /// <summary>
    /// Returns the pooled attribute and reward widgets acquired at bind time and clears the
    /// facility highlight in the scene.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        _itemWidgets.Clear();
        _activeFacility = null;
        _activeZone = null;
        MemoryPool.Release(_attributeWidget1);
        MemoryPool.Release(_attributeWidget2);
        for (int i = 0; i < _zoneUpgradeRewardWidgets.Count; i++)
        {
            MemoryPool.Release(_zoneUpgradeRewardWidgets[i]);
        }
        MemoryPool.Release(_staffAttribute1);
        GameSystemLocator.FacilitySelectionEffectSystem.UnSelectFacility();
    }

    #region FacilityUpgradeViewSortFunc

    /// <summary>
    /// Refreshes every facility state first because the sort keys read State, then orders built
    /// facilities first, locked ones last, and ties by ascending id. For example, ids 3 Built, 1
    /// Locked and 2 CanBuilt end up as 3, 2, 1.
    /// </summary>
    public void SortFacilityWidget()
    {
        // 更新设施状态
        for (var i = 0; i < _itemWidgets.Count; i++)
        {
            _itemWidgets[i].Facility.RefreshState();
        }

        _itemWidgets = _itemWidgets.OrderByDescending(a => a.Facility.State == FacilityState.Built)
            .ThenBy(a => a.Facility.State == FacilityState.Locked)
            .ThenBy(a => a.Facility.Id)
            .ToList();
        // The sibling index sets each widget's position in the layout, so it matches the new list
        // order.
        for (var i = 0; i < _itemWidgets.Count; i++)
        {
            _itemWidgets[i].rectTransform.SetSiblingIndex(i);
            _itemWidgets[i].RefreshRecommendState();
        }
    }

    /// <summary>
    /// Refreshes states and recommendation marks without re-sorting, keeping the current display
    /// order.
    /// </summary>
    public void RefreshRecommendState()
    {
        for (var i = 0; i < _itemWidgets.Count; i++)
        {
            _itemWidgets[i].Facility.RefreshState();
        }

        for (var i = 0; i < _itemWidgets.Count; i++)
        {
            _itemWidgets[i].rectTransform.SetSiblingIndex(i);
            _itemWidgets[i].RefreshRecommendState();
        }
    }

    /// <summary>
    /// Linear search over the shown widgets; returns null when no shown widget has that facility
    /// id.
    /// </summary>
    public FacilityItemWidget GetFacilityWidgetByFacilityId(int facilityId)
    {
        for (var i = 0; i < _itemWidgets.Count; i++)
        {
            if (_itemWidgets[i].Facility.Id == facilityId)
            {
                return _itemWidgets[i];
            }
        }

        return null;
    }

    #endregion

    #region StaffViewMethod

    /// <summary>
    /// Staff member whose details are shown, exposed read-only.
    /// </summary>
    public Staff SelectedStaff => _selectedStaff;

    /// <summary>
    /// Binds the staff tab: portrait, name, experience bar, buttons, cost line, dependency slots,
    /// six skill slots and five star slots.
    /// </summary>
    private void BindStaffViewCanvas()
    {
        _staffViewCanvas = rectTransform.Find("StaffViewCanvas").GetComponent<Canvas>();
        _staffViewGraphicRaycaster = _staffViewCanvas.GetComponent<GraphicRaycaster>();

        _staffName = rectTransform.Find("StaffViewCanvas/StaffDesc/StaffInformationBar/StaffName").GetComponent<TextMeshProUGUI>();

        _starLevel = rectTransform.Find("StaffViewCanvas/StaffDesc/StarLevel").gameObject;
        _staffNoIcon = rectTransform.Find("StaffViewCanvas/StaffDesc/StaffNoIcon").GetComponent<Image>();
        _staffIcon = rectTransform.Find("StaffViewCanvas/StaffDesc/StaffIcon").GetComponent<Image>();
        _staffIconBg = rectTransform.Find("StaffViewCanvas/StaffDesc/StaffIconBg").GetComponent<Image>();
        _staffRankCardBg = rectTransform.Find("StaffViewCanvas/StaffDesc/StaffRankCardBg").GetComponent<Image>();
        _StaffInformationBar = rectTransform.Find("StaffViewCanvas/StaffDesc/StaffInformationBar").gameObject;
        _NoStaffInformation = rectTransform.Find("StaffViewCanvas/StaffDesc/NoStaffInformation").gameObject;
        _jobMark = rectTransform.Find("StaffViewCanvas/StaffDesc/StaffInformationBar/JobMark").GetComponent<Image>();
        _staffExpBarRoot = rectTransform.Find("StaffViewCanvas/StaffDesc/TrainingContent/StaffExp").GetComponent<Image>();

        // Origin for the staff effect point, taken once from the information bar's x position.
        _staffEffectPosx = _StaffInformationBar.transform.position.x;

        _staffEffectPoint = rectTransform
            .Find("StaffViewCanvas/StaffDesc/TrainingContent/StaffExp/StaffEffectPoint")
            .GetComponent<Image>();
        _effectExpBar = rectTransform
            .Find("StaffViewCanvas/StaffDesc/TrainingContent/StaffExp/StaffEffectPoint/Canvas_StaffEscalate_02").gameObject;
        _staffExpBar = rectTransform
            .Find("StaffViewCanvas/StaffDesc/TrainingContent/StaffExp/ExpProgressBar").GetComponent<Image>();
        _StaffProgressBarLength = _staffExpBar.rectTransform.sizeDelta.x;
        _staffExpText = rectTransform
            .Find("StaffViewCanvas/StaffDesc/TrainingContent/StaffExp/ExpProgressText").GetComponent<TextMeshProUGUI>();
        _staffHireText = rectTransform.Find("StaffViewCanvas/StaffDesc/StaffHireText").GetComponent<TextMeshProUGUI>();

        _staffAttribute1 = MemoryPool.Acquire<StaffAttribute>();
        BindStaffAttributeComponent(_staffAttribute1, 1);

        _expectPromoteObj = rectTransform.Find("StaffViewCanvas/StaffDesc/TrainingContent").gameObject;

        _btnStaffOperate = rectTransform.Find("StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate").GetComponent<Button>();
        _btnStaffOperate.onClick.AddListener(OnBtnStaffOperateClick);

        _btnPromote = rectTransform.Find("StaffViewCanvas/StaffDesc/BtnPromote").GetComponent<Button>();
        // Training and promote buttons share one handler, which acts on the cached
        // _staffOperateType.
        _btnPromote.onClick.AddListener(OnBtnStaffOperateClick);
        _promoteText = rectTransform.Find("StaffViewCanvas/StaffDesc/BtnPromote/BtnCanvas/PromoteText")
            .GetComponent<TextMeshProUGUI>();
        _promoteCost = rectTransform.Find("StaffViewCanvas/StaffDesc/BtnPromote/BtnCanvas/CostLayoutGroup/PromoteCost")
            .GetComponent<TextMeshProUGUI>();
        _promoteIcon = rectTransform.Find("StaffViewCanvas/StaffDesc/BtnPromote/BtnCanvas/CostLayoutGroup/PromoteIcon")
            .GetComponent<Image>();

        _promoteLockTip = rectTransform.Find("StaffViewCanvas/StaffDesc/BtnPromote/PromoteLockTip").GetComponent<TextMeshProUGUI>();
        _imgLevelIcon = rectTransform.Find("StaffViewCanvas/StaffDesc/BtnPromote/imgLevelIcon").GetComponent<Image>();

        _animStaffLevelUp = rectTransform.Find("StaffViewCanvas/StaffDesc").GetComponent<Animator>();
        // Starts the detail animator in its finished level-up state.
        _animStaffLevelUp.Play("AS_LeveUP_over");

        _imgBtnWaring = rectTransform.Find("StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate/m_imgBtnWaring").GetComponent<Image>();
        _staffCostLayoutGroup = rectTransform.Find("StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate/BtnCanvas/CostLayoutGroup")
            .GetComponent<HorizontalLayoutGroup>();
        _staffCostText = rectTransform.Find("StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate/BtnCanvas/CostLayoutGroup/TextCost")
            .GetComponent<TextMeshProUGUI>();
        _staffCostIcon = rectTransform.Find("StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate/BtnCanvas/CostLayoutGroup/CoinIcon")
            .GetComponent<Image>();
        _operateTypeText = rectTransform
            .Find("StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate/BtnCanvas/OperateTypeText").GetComponent<TextMeshProUGUI>();
        _conditionText = rectTransform.Find("StaffViewCanvas/StaffDesc/TrainingContent/BtnOperate/ConditionText")
            .GetComponent<TextMeshProUGUI>();

        _onlockInfoRoot = rectTransform.Find("StaffViewCanvas/StaffDesc/UnlockCondition").gameObject;
        // Builds the four dependency slots from FacilityIcon{i} and FacilityCount{i}; a staff
        // member with more dependency facilities than slots has no slot for the extras.
        for (var i = 0; i < _staffUnlockDependencyInfos.Length; i++)
        {
            StaffUnlockDependencyInfo staffUnlockDependencyInfo = new StaffUnlockDependencyInfo();
            staffUnlockDependencyInfo.FacilityIcon =
                rectTransform.Find($"StaffViewCanvas/StaffDesc/UnlockCondition/FacilityIcon{i}").GetComponent<Image>();
            staffUnlockDependencyInfo.FacilityCount = rectTransform.Find($"StaffViewCanvas/StaffDesc/UnlockCondition/FacilityCount{i}")
                .GetComponent<TextMeshProUGUI>();
            _staffUnlockDependencyInfos[i] = staffUnlockDependencyInfo;
        }

        // Skill slots start hidden; RefreshSKillWidget fills them per staff member.
        for (var i = 0; i < 6; i++)
        {
            StaffSkillWidget widget =
                CreateWidget<StaffSkillWidget>(rectTransform.Find($"StaffViewCanvas/StaffDesc/Skills/m_SkillInfo{i}").gameObject, true);
            widget.gameObject.SetActive(false);
            _skillWidgets.Add(widget);
        }

        // Stores the inner star image of each of the five slots; the slot is the image's parent.
        for (var i = 0; i < 5; i++)
        {
            Image image = FindChildComponent<Image>($"StaffViewCanvas/StaffDesc/StarLevel/m_imgStar{i}/m_imgStar");
            _starList.Add(image);
        }

        _staffsScrollRect = rectTransform.Find("StaffViewCanvas/StaffsScrollRect").GetComponent<ScrollRect>();
    }

    /// <summary>
    /// Same binding as the facility attribute rows but under
    /// StaffViewCanvas/StaffDesc/Attribute{index}.
    /// </summary>
    private void BindStaffAttributeComponent(AttributeWidget widget, int attributeIndex)
    {
        widget.Root = rectTransform.Find($"StaffViewCanvas/StaffDesc/Attribute{attributeIndex}").gameObject;
        widget.Icon = rectTransform.Find($"StaffViewCanvas/StaffDesc/Attribute{attributeIndex}/Icon").GetComponent<Image>();
        widget.Name = rectTransform.Find($"StaffViewCanvas/StaffDesc/Attribute{attributeIndex}/Name").GetComponent<TextMeshProUGUI>();
        widget.Value = rectTransform.Find($"StaffViewCanvas/StaffDesc/Attribute{attributeIndex}/Value")
            .GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Ignores recruits of anyone but the selected staff member; otherwise it redraws the details,
    /// all list widgets and the warning badge.
    /// </summary>
    private void OnStaffRecruit(Staff staff)
    {
        if (_selectedStaff != staff)
        {
            return;
        }

        // Draws the training layout first, then RefreshStaffInfoView redraws with whatever operate
        // type the staff member now has.
        RefreshStaffInfoWhenTypeIsTraining();
        foreach (RecruitmentItemWidget item in _recruitmentItemWidgets)
        {
            item.InternalRefresh();
        }

        RefreshStaffInfoView();
        RefreshWarningImage();
    }

    /// <summary>
    /// Grows the widget list to the zone's staff count, binds widget i to staff i and hides extras,
    /// then picks a default staff member: the first needing hire, else the lowest-level trainable
    /// or promotable one, else the first listed.
    /// </summary>
    private void RefreshStaffView()
    {
        // When enough widgets exist they are rebound without InternalRefresh; only the growing
        // branch also calls InternalRefresh.
        if (_recruitmentItemWidgets.Count >= _activeZone.Staff.Count)
        {
            for (int i = 0; i < _recruitmentItemWidgets.Count; i++)
            {
                if (i < _activeZone.Staff.Count)
                {
                    _recruitmentItemWidgets[i].SetupStaff(_activeZone.Staff[i]);
                }
                else
                {
                    _recruitmentItemWidgets[i].SetActive(false);
                }
            }
        }
        else if (_recruitmentItemWidgets.Count < _activeZone.Staff.Count)
        {
            for (int i = _recruitmentItemWidgets.Count; i < _activeZone.Staff.Count; i++)
            {
                // New widgets go into the staff scroll content and report clicks to
                // OnStaffSelected.
                var widget = CreateWidgetByPath<RecruitmentItemWidget>(_staffsScrollRect.content, UINames.P_RecruitmentItemWidget);
                widget.SelectBroadcast = OnStaffSelected;
                _recruitmentItemWidgets.Add(widget);
            }

            for (int i = 0; i < _activeZone.Staff.Count; i++)
            {
                _recruitmentItemWidgets[i].SetupStaff(_activeZone.Staff[i]);
                _recruitmentItemWidgets[i].InternalRefresh();
            }
        }

        _selectedStaff = null;
        // 如果有需要招募的员工，则优先选择
        if (GetNeedHireStaff() != null)
        {
            _selectedStaff = GetNeedHireStaff();
        }
        // 否则选择等级最低的可升级/升阶员工
        else if (GetMinLevelUpStaff() != null)
        {
            _selectedStaff = GetMinLevelUpStaff();
        }
        else
        {
            // Fallback reads the first widget, so at least one widget must exist, which holds when
            // the zone has staff.
            _selectedStaff = _recruitmentItemWidgets[0].StaffInst;
        }

        OnStaffSelected(_selectedStaff.Index);
    }

    /// <summary>
    /// Shows one star slot per possible level and hides the rest.
    /// </summary>
    private void RefreshStarList()
    {
        int staffMaxLevel = _selectedStaff.GetMaxLevel();
        if (staffMaxLevel <= 5)
        {
            for (int i = 0; i < staffMaxLevel; i++)
            {
                _starList[i].rectTransform.parent.gameObject.SetActive(true);
            }

            for (int i = staffMaxLevel; i < 5; i++)
            {
                _starList[i].rectTransform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows filled stars up to the current level and hides the rest, for example level 2 shows
    /// stars 0 and 1 and hides 2 to 4.
    /// </summary>
    private void RefreshStarLevel()
    {
        RefreshStarList();
        int staffLevel = _selectedStaff.Level;

        int i = 0;
        for (i = 0; i < staffLevel; i++)
        {
            _starList[i].gameObject.SetActive(true);
            // Flicker is switched off on filled stars so only the star to be promoted into, set by
            // IsStarTwinkle, flickers.
            _starList[i].ToggleFlicker(false);
        }

        if (i < 5)
        {
            for (; i < 5; i++)
            {
                _starList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// First staff member in zone order whose operate type is Hire, or null when none needs hiring.
    /// </summary>
    private Staff GetNeedHireStaff()
    {
        Staff needHireStaff = null;
        foreach (Staff staffInst in _activeZone.Staff)
        {
            if (staffInst.GetOperateType() == StaffOperateType.Hire)
            {
                needHireStaff = staffInst;
                break;
            }
        }

        return needHireStaff;
    }

    /// <summary>
    /// Starts from the first staff member's level and keeps each trainable or promotable staff
    /// member whose level is strictly lower, so ties keep the earlier one; for levels 3, 1 and 2 it
    /// returns the level 1 staff member. Returns null when no such staff member is found.
    /// </summary>
    private Staff GetMinLevelUpStaff()
    {
        int level = _activeZone.Staff[0].Level;
        Staff needTrainingStaff = null;
        foreach (Staff staffInst in _activeZone.Staff)
        {
            StaffOperateType staffOperateType = staffInst.GetOperateType();
            if (staffOperateType == StaffOperateType.Training || staffOperateType == StaffOperateType.Promote)
            {
                if (level > staffInst.Level)
                {
                    level = staffInst.Level;
                    needTrainingStaff = staffInst;
                }
            }
        }

        return needTrainingStaff;
    }

    /// <summary>
    /// Marks the chosen widget, looks the staff member up by index and redraws the details.
    /// </summary>
    private void OnStaffSelected(int staffIndex)
    {
        for (int i = 0; i < _recruitmentItemWidgets.Count; i++)
        {
            _recruitmentItemWidgets[i].OnSelect(staffIndex);
        }

        _selectedStaff = _activeZone.GetStaffByIndex(staffIndex);
        RefreshStaffInfoView();
    }

    /// <summary>
    /// Caches the operate type and picks the layout for it; an unknown type leaves the current
    /// layout.
    /// </summary>
    private void RefreshStaffInfoView()
    {
        _staffOperateType = _selectedStaff.GetOperateType();
        switch (_staffOperateType)
        {
            case StaffOperateType.Unavailable:
                RefreshStaffInfoWhenTypeIsUnavailable();
                break;
            case StaffOperateType.Hire:
                RefreshStaffInfoWhenTypeIsHire();
                break;
            case StaffOperateType.Training:
                RefreshStaffInfoWhenTypeIsTraining();
                break;
            case StaffOperateType.Promote:
                RefreshStaffInfoWhenTypeIsPromote();
                break;
            case StaffOperateType.MaxLevel:
                RefreshStaffInfoWhenTypeIsMaxLevel();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Layout for a staff member whose dependency facilities are not all built: placeholder
    /// portrait, no stars, experience or skills, and the unlock dependency slots.
    /// </summary>
    private void RefreshStaffInfoWhenTypeIsUnavailable()
    {
        _btnPromote.gameObject.SetActive(false);
        _expectPromoteObj.SetActive(true);
        _staffExpBarRoot.gameObject.SetActive(false);
        _btnStaffOperate.gameObject.SetActive(true);
        StaffTypeInfoConfig staffTypeInfoConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(_selectedStaff.StaffType);
        _staffNoIcon.enabled = true;
        _staffNoIcon.SetSprite(staffTypeInfoConfig.HeadIcon);
        _staffIcon.enabled = false;
        _jobMark.SetSprite(staffTypeInfoConfig.CornerMark);
        _animStaffLevelUp.Play("AS_LeveUP_over");
        _staffEffectPoint.gameObject.SetActive(false);
        _staffAttribute1.SetRootActive(false);
        _StaffInformationBar.gameObject.SetActive(false);
        _NoStaffInformation.gameObject.SetActive(true);
        // default(RankType) picks whichever background pair ChangeColorByRank uses for that value.
        ChangeColorByRank(default(RankType));
        _starLevel.SetActive(false);
        _staffExpBarRoot.gameObject.SetActive(false);
        _staffCostLayoutGroup.gameObject.SetActive(false);
        // The button stays clickable; for this type the click jumps to an unbuilt dependency
        // facility.
        _operateTypeText.text = "Add";
        _imgBtnWaring.enabled = false;
        _btnStaffOperate.interactable = true;
        _btnStaffOperate.image.ToggleGrayscale(false);
        _conditionText.enabled = false;
        _staffHireText.gameObject.SetActive(false);
        _onlockInfoRoot.gameObject.SetActive(true);

        // All slots are cleared first so slots left from a staff member with more dependencies do
        // not stay visible.
        for (var i = 0; i < _staffUnlockDependencyInfos.Length; i++)
        {
            _staffUnlockDependencyInfos[i].Hide();
        }

        for (var i = 0; i < _selectedStaff.DependFacilityList.Count; i++)
        {
            Facility dependFacility = _activeZone.GetFacilityByID(_selectedStaff.DependFacilityList[i]);
            _staffUnlockDependencyInfos[i].RefreshByFacility(dependFacility);
        }

        for (var i = 0; i < _skillWidgets.Count; i++)
        {
            _skillWidgets[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Layout for a staff member who can be hired: placeholder portrait, hire text and warning
    /// mark, no cost line; the button opens the candidates view.
    /// </summary>
    private void RefreshStaffInfoWhenTypeIsHire()
    {
        _expectPromoteObj.SetActive(true);
        _btnPromote.gameObject.SetActive(false);

        StaffTypeInfoConfig staffTypeInfoConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(_selectedStaff.StaffType);
        _staffNoIcon.enabled = true;
        _staffNoIcon.SetSprite(staffTypeInfoConfig.HeadIcon);
        _staffIcon.enabled = false;
        _jobMark.SetSprite(staffTypeInfoConfig.CornerMark);
        _animStaffLevelUp.Play("AS_LeveUP_over");
        _staffEffectPoint.gameObject.SetActive(false);
        _onlockInfoRoot.gameObject.SetActive(false);
        _staffAttribute1.SetRootActive(false);
        _StaffInformationBar.gameObject.SetActive(false);
        _NoStaffInformation.gameObject.SetActive(true);
        ChangeColorByRank(default(RankType));
        _starLevel.SetActive(false);
        _staffExpBarRoot.gameObject.SetActive(false);
        _staffHireText.gameObject.SetActive(true);
        _operateTypeText.text = "Hire";
        _imgBtnWaring.enabled = true;

        _btnStaffOperate.image.ToggleGrayscale(false);
        _conditionText.enabled = false;
        _btnStaffOperate.interactable = true;

        for (var i = 0; i < _skillWidgets.Count; i++)
        {
            _skillWidgets[i].gameObject.SetActive(false);
        }

        _staffCostLayoutGroup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Layout for a recruited staff member who can train: stars, skills, experience bar and
    /// training cost; the button is disabled until the StaffTraining feature is unlocked.
    /// </summary>
    private void RefreshStaffInfoWhenTypeIsTraining()
    {
        _expectPromoteObj.SetActive(true);
        _btnPromote.gameObject.SetActive(false);
        _animStaffLevelUp.Play("AS_LeveUP_over");
        _staffEffectPoint.gameObject.SetActive(false);

        RefreshStarLevel();
        RefreshSKillWidget();

        if (GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(GameplayFeatureType.StaffTraining))
        {
            _conditionText.enabled = false;
            _btnStaffOperate.interactable = true;
            _btnStaffOperate.image.ToggleGrayscale(false);
        }
        else
        {
            _btnStaffOperate.interactable = false;
            _btnStaffOperate.image.ToggleGrayscale(true);
            _operateTypeText.color = new Color(33f / 255, 33f / 255, 33f / 255);
            GameplayUnlockConfig gameplayUnlockConfig =
                GameBase.Singleton<ConfigProvider>.Instance.Tables.GameplayUnlockTable.Get(GameplayFeatureType.StaffTraining);
            // Uses the neighborhood level one below the configured one, except levels 1 or lower,
            // which are used as is; for example 4 looks up row 3 and 1 looks up row 1.
            int level = gameplayUnlockConfig.NeighborhoodLevel <= 1 ? gameplayUnlockConfig.NeighborhoodLevel : gameplayUnlockConfig.NeighborhoodLevel - 1;
            NeighborhoodUnlockLevelRewardConfig unlockLevel =
                GameBase.Singleton<ConfigProvider>.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(level,
                    gameplayUnlockConfig.MapId);
            // Hint text comes from localization key 9000036 filled with the required upgrade value
            // of that row.
            _conditionText.text = ModuleLocator.Localization.GetString("9000036", unlockLevel.UpgradeRequire);
            _conditionText.enabled = true;
        }

        _onlockInfoRoot.gameObject.SetActive(false);
        _StaffInformationBar.gameObject.SetActive(true);
        _NoStaffInformation.gameObject.SetActive(false);
        _staffName.text = _selectedStaff.FullName;
        ChangeColorByRank(_selectedStaff.Rank);
        _starLevel.SetActive(true);


        _staffExpBarRoot.gameObject.SetActive(true);
        _staffExpText.text = $"{_selectedStaff.Exp}/{_selectedStaff.TrainingConfig.PromoteExp}";
        // Fill is experience over the level's promote threshold, for example 45 of 150 gives 0.3.
        _staffExpBar.fillAmount = (float)_selectedStaff.Exp / (float)_selectedStaff.TrainingConfig.PromoteExp;

        _staffNoIcon.enabled = false;
        _staffIcon.enabled = true;
        _staffIcon.SetSprite(_selectedStaff.PortraitIcon);
        StaffTypeInfoConfig staffTypeInfoConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(_selectedStaff.StaffType);
        _jobMark.SetSprite(staffTypeInfoConfig.CornerMark);
        _staffAttribute1.RefreshWidget(_selectedStaff, 1, _staffOperateType);
        _staffHireText.gameObject.SetActive(false);
        _operateTypeText.text = "Training";
        _imgBtnWaring.enabled = false;

        _staffCostLayoutGroup.gameObject.SetActive(true);
        // Runs last because the cost colour reads the button's interactable state set above.
        RefreshStaffViewTrainingCostInfo();
    }

    /// <summary>
    /// Shows the training cost item's icon and amount; red when unaffordable, otherwise grey for a
    /// disabled button and the active colour for an enabled one.
    /// </summary>
    private void RefreshStaffViewTrainingCostInfo()
    {
        int cost = _selectedStaff.GetTrainingCost();
        int itemId = _selectedStaff.TrainingConfig.TrainingCostItem;
        _staffCostIcon.SetSprite(GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(itemId).Icon);
        _staffCostText.text = cost.ToCurrencyString();
        if (GameSystemLocator.PlayerSystem.HasEnoughItem(itemId, cost))
        {
            if (!_btnStaffOperate.interactable)
            {
                _staffCostText.color = new Color(33f / 255, 33f / 255, 33f / 255);
            }
            else
            {
                _staffCostText.color = new Color(174f / 255, 87f / 255, 16f / 255);
            }
        }
        else
        {
            _staffCostText.color = Color.red;
        }
    }

    /// <summary>
    /// Layout for a staff member ready to promote: the promote button replaces the training block,
    /// and the star for the next level flickers.
    /// </summary>
    private void RefreshStaffInfoWhenTypeIsPromote()
    {
        RefreshStarLevel();

        _expectPromoteObj.SetActive(false);
        _btnPromote.gameObject.SetActive(true);
        _staffEffectPoint.gameObject.SetActive(false);
        _onlockInfoRoot.gameObject.SetActive(false);
        _StaffInformationBar.gameObject.SetActive(true);
        _NoStaffInformation.gameObject.SetActive(false);
        _staffName.text = _selectedStaff.FullName;
        ChangeColorByRank(_selectedStaff.Rank);
        _starLevel.SetActive(true);

        _staffNoIcon.enabled = false;
        _staffIcon.enabled = true;
        _staffIcon.SetSprite(_selectedStaff.PortraitIcon);
        StaffTypeInfoConfig staffTypeInfoConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(_selectedStaff.StaffType);
        _jobMark.SetSprite(staffTypeInfoConfig.CornerMark);

        _staffAttribute1.RefreshWidget(_selectedStaff, 1, _staffOperateType);
        _staffHireText.gameObject.SetActive(false);

        // The promote cost item comes from the config of the player's current map.
        Map playerMapConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
        _promoteIcon.SetSprite(GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get(playerMapConfig.PromoteCostItem)
            .Icon);
        _promoteCost.text = _selectedStaff.GetPromoteCost().ToCurrencyString();
        _imgBtnWaring.enabled = false;
        RefreshSKillWidget();

        // Index equals the current level, which is the next empty star, for example level 2
        // flickers the third star.
        IsStarTwinkle(true, _selectedStaff.Level);

        StaffTrainingInfoConfig staffTrainingInfoConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTrainingInfoTable.Get(_selectedStaff.TrainingID,
                _selectedStaff.Level);

        // Promotion waits for the zone level required by the staff member's training config row
        // for its current level; until then the button is disabled with a tip naming that level.
        if (staffTrainingInfoConfig.RequireZoneLevel > _activeZone.Level)
        {
            _btnPromote.image.ToggleGrayscale(true);
            _btnPromote.interactable = false;
            _animStaffLevelUp.Play("AS_LeveUP_NO");
            _promoteLockTip.enabled = true;
            _promoteLockTip.text = $"{_activeZone.ZoneInstConfig.Name.Localize()} Lv.{staffTrainingInfoConfig.RequireZoneLevel} to Promote";
            _promoteText.color = new Color(42f / 255, 42f / 255, 42f / 255);
            _promoteCost.color = new Color(42f / 255, 42f / 255, 42f / 255);
            return;
        }

        _promoteText.color = new Color(174f / 255, 87f / 255, 16f / 255);
        _btnPromote.image.ToggleGrayscale(false);
        _promoteLockTip.enabled = false;
        _btnPromote.interactable = true;

        RefreshStaffViewPromoteCostInfo();
    }

    /// <summary>
    /// Shows the star at index and turns its flicker on or off with the same flag.
    /// </summary>
    private void IsStarTwinkle(bool IsOpten, int index)
    {
        if (index > 5)
        {
            return;
        }

        _starList[index].gameObject.SetActive(IsOpten);
        _starList[index].ToggleFlicker(IsOpten);
    }

    /// <summary>
    /// Colours the promote cost and plays the yes or no level-up animation depending on whether the
    /// player holds enough of the current map's promote cost item.
    /// </summary>
    private void RefreshStaffViewPromoteCostInfo()
    {
        int cost = _selectedStaff.GetPromoteCost();
        int itemId = GameSystemLocator.PlayerSystem.MapConfig.PromoteCostItem;
        _operateTypeText.color = new Color(174f / 255, 87f / 255, 16f / 255);
        if (GameSystemLocator.PlayerSystem.HasEnoughItem(itemId, cost))
        {
            _promoteCost.color = new Color(174f / 255, 87f / 255, 16f / 255);
            _animStaffLevelUp.Play("AS_LeveUP_Yes");
        }
        else
        {
            _promoteCost.color = Color.red;
            _animStaffLevelUp.Play("AS_LeveUP_NO");
        }
    }

    /// <summary>
    /// Layout for a staff member at max level: stars, attributes and skills without experience bar
    /// or cost; the button reads "Max" and does nothing when clicked.
    /// </summary>
    private void RefreshStaffInfoWhenTypeIsMaxLevel()
    {
        RefreshStarLevel();

        _onlockInfoRoot.gameObject.SetActive(false);
        _expectPromoteObj.SetActive(true);
        _btnPromote.gameObject.SetActive(false);
        _staffEffectPoint.gameObject.SetActive(false);
        _StaffInformationBar.gameObject.SetActive(true);
        _NoStaffInformation.gameObject.SetActive(false);
        _staffName.text = _selectedStaff.FullName;
        _staffExpBarRoot.gameObject.SetActive(false);
        ChangeColorByRank(_selectedStaff.Rank);

        _animStaffLevelUp.Play("AS_LeveUP_over");

        _staffNoIcon.enabled = false;
        _staffIcon.enabled = true;
        _staffIcon.SetSprite(_selectedStaff.PortraitIcon);
        StaffTypeInfoConfig staffTypeInfoConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(_selectedStaff.StaffType);
        _jobMark.SetSprite(staffTypeInfoConfig.CornerMark);
        _staffHireText.gameObject.SetActive(false);
        _operateTypeText.text = "Max";
        _imgBtnWaring.enabled = false;

        _btnStaffOperate.image.ToggleGrayscale(false);
        _staffCostLayoutGroup.gameObject.SetActive(false);
        _conditionText.enabled = false;
        _btnStaffOperate.interactable = true;
        _staffAttribute1.RefreshWidget(_selectedStaff, 1, _staffOperateType);

        RefreshSKillWidget();
    }

    /// <summary>
    /// Acts on the operate type cached by the last detail refresh, not on a fresh query.
    /// </summary>
    private void OnBtnStaffOperateClick()
    {
        switch (_staffOperateType)
        {
            case StaffOperateType.Hire:
                ModuleLocator.UI.ShowUI<CandidatesView>(_selectedStaff);
                break;
            case StaffOperateType.Training:
                ModuleLocator.Audio.Play(AlkaidEngine.AudioType.Effect, AudioName.AU_Sound_Staff_Train);
                // TrainStaff returns whether training happened; on success the layout is redrawn,
                // which may switch to promote, and the experience effect moves.
                if (GameSystemLocator.StaffTrainingSystem.TrainStaff(_selectedStaff))
                {
                    RefreshStaffInfoView();
                    // 训练按钮显示新的消耗，训练经验条做调整
                    RefreshStaffExpProgressBar();
                }

                break;
            case StaffOperateType.Promote:
                ModuleLocator.Audio.Play(AlkaidEngine.AudioType.Effect, AudioName.AU_Sound_Staff_Promote);
                // On a successful promotion the layout is redrawn and the promote result view
                // opens for the staff member.
                if (GameSystemLocator.StaffTrainingSystem.Promote(_selectedStaff))
                {
                    RefreshStaffInfoView();
                    ModuleLocator.UI.ShowUI<StaffPromoteView>(_selectedStaff);
                }

                break;
            case StaffOperateType.Unavailable:
                // 跳转到设施界面
                for (int i = 0; i < _staffUnlockDependencyInfos.Length; i++)
                {
                    Facility dependencyFacility = _staffUnlockDependencyInfos[i].DependencyFacility;
                    if (dependencyFacility.Level < 1)
                    {
                        _activeFacility = dependencyFacility;
                        // Turning the toggle on runs OnFacilityToggleValueChanged through its
                        // listener when the value changes, which swaps the canvas layers back.
                        _facilityToggle.isOn = true;
                        OnSelectFacility(_activeFacility.Id);
                        return;
                    }
                }

                break;
            case StaffOperateType.MaxLevel:
                break;
            default:
                break;
        }
    }

    private void RefreshSKillWidget()
    {
        // Each slot is a learned skill, a learnable slot, a single hint for the level that unlocks
        // more, or empty. For example, with 2 skills and slotCount 3, slots 0 and 1 show skills,
        // slot 2 is learnable with index 0, slot 3 is the unlock hint unless at max level, and
        // slots 4 and 5 are empty.
        int skillCount = _selectedStaff.Skills.Count;
        // Slots past the learned skills: the rank's and level's free slots can learn (or show a skill in
        // training), the next one shows the level that unlocks it.
        int slotCount = _selectedStaff.GetInitSkillCount() + _selectedStaff.GetCurCanLearnSkillCount();
        for (int i = 0; i < _skillWidgets.Count; i++)
        {
            if (i < skillCount)
            {
                _skillWidgets[i].RefreshWidgetBySkill(_selectedStaff, _selectedStaff.Skills[i], i);
            }
            else if (i < slotCount)
            {
                _skillWidgets[i].RefreshWhenCanLearn(_selectedStaff, i - skillCount);
            }
            else if (i == Mathf.Max(slotCount, skillCount) && !_selectedStaff.IsMaxLevel())
            {
                _skillWidgets[i].RefreshWhenUnlock(_selectedStaff);
            }
            else
            {
                _skillWidgets[i].RefreshWidgetBySkill(_selectedStaff, null, i);
            }
        }
    }

    /// <summary>
    /// Only the training cost line is redrawn on item gains; the other operate types are left as
    /// they are.
    /// </summary>
    private void RefreshStaffViewCostInfo()
    {
        switch (_staffOperateType)
        {
            case StaffOperateType.Hire:
                break;
            case StaffOperateType.Training:
                RefreshStaffViewTrainingCostInfo();
                break;
            case StaffOperateType.Promote:
                break;
            case StaffOperateType.MaxLevel:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Linear search by staff index over all created widgets, including hidden ones still bound to
    /// staff from an earlier zone; null when none matches.
    /// </summary>
    public RecruitmentItemWidget GetStaffWidgetByStaffIndex(int index)
    {
        foreach (var widget in _recruitmentItemWidgets)
        {
            if (widget.StaffInst.Index == index)
            {
                return widget;
            }
        }

        return null;
    }

    /// <summary>
    /// Same as the zone bar update but for staff training: updates text and fill, then moves and
    /// shows the effect point at exp / PromoteExp of the bar width past its origin.
    /// </summary>
    private void RefreshStaffExpProgressBar()
    {
        int exp = _selectedStaff.Exp;
        int maxExp = _selectedStaff.TrainingConfig.PromoteExp;
        _staffExpText.text = $"{_selectedStaff.Exp}/{_selectedStaff.TrainingConfig.PromoteExp}";
        _staffExpBar.fillAmount = (float)_selectedStaff.Exp / (float)_selectedStaff.TrainingConfig.PromoteExp;

        float posx = (float)exp / maxExp * _StaffProgressBarLength + _staffEffectPosx;

        _staffEffectPoint.rectTransform.anchoredPosition = new Vector2(posx, 0);
        _staffEffectPoint.gameObject.SetActive(true);
        SetStaffEffectorPosition(_staffEffectPoint.rectTransform);
    }

    /// <summary>
    /// Re-parents the staff glow under the point at unit scale; it is toggled off and on around the
    /// move.
    /// </summary>
    private void SetStaffEffectorPosition(RectTransform effectPoint)
    {
        _effectExpBar.SetActive(false);
        _effectExpBar.transform.SetParent(effectPoint);
        _effectExpBar.transform.localPosition = Vector3.zero;
        _effectExpBar.transform.localScale = Vector3.one;
        _effectExpBar.SetActive(true);
    }

    /// <summary>
    /// Sets the portrait and card backgrounds as a pair for Blue, Purple and Orange ranks; any
    /// other value, including default(RankType), uses the fallback pair.
    /// </summary>
    private void ChangeColorByRank(RankType rankType)
    {
        switch (rankType)
        {
            case RankType.Blue:
                _staffIconBg.SetSprite("T_ui_common_pattern_011_1");
                _staffRankCardBg.SetSprite("T_ui_common_pattern_012_1");
                break;
            case RankType.Purple:
                _staffIconBg.SetSprite("T_ui_common_pattern_011_2");
                _staffRankCardBg.SetSprite("T_ui_common_pattern_012_2");
                break;
            case RankType.Orange:
                _staffIconBg.SetSprite("T_ui_common_pattern_011_3");
                _staffRankCardBg.SetSprite("T_ui_common_pattern_012_3");
                break;
            default:
                _staffIconBg.SetSprite("T_ui_common_pattern_011_4");
                _staffRankCardBg.SetSprite("T_ui_common_pattern_012_4");
                break;
        }
    }

    #endregion
}
