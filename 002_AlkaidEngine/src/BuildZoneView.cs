/*
 * Shows a build popup for one zone. It lists the zone's cost, name, build time and icon, and shows
 * either sub-zone icons or a type icon with a description. The build button is gated behind the
 * zone's unlock check, and affordability is tracked against the player's gold. BindScriptComponent
 * caches the child references once, and RegisterEvent ties gold changes to RefreshBuildState.
 * OnRefresh takes the Zone from UserData, fills every field, then computes affordability and pans
 * the camera to the zone. OnBuildClick relies on the cost and affordability flag that the refresh
 * stored, and both close paths ask the camera system to correct its position.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Normal, "UP_BuildZoneView", true, 10)]
public class BuildZoneView : UIView
{
    /// <summary>
    /// Assigned from UserData on every OnRefresh; every later handler reads this zone.
    /// </summary>
    private Zone _zone;
    
    private TextMeshProUGUI _zoneName;
    private TextMeshProUGUI _costText;
    private TextMeshProUGUI _buildDesc;
    private TextMeshProUGUI _costTime;

    private Image _imgCostBg;
    private Button _btnBuild;

    private Image _zoneIcon;
    /// <summary>
    /// Written only by RefreshBuildState, so OnBuildClick sees the result of the last refresh or
    /// gold change.
    /// </summary>
    private bool _beAbleToBuild;
    private Image _zoneTypeIcon;

    private GameObject _goSubZoneRoot;
    /// <summary>
    /// The fixed size of five matches the binding loop and caps how many sub-zones can show an
    /// icon.
    /// </summary>
    private Image[] _subZoneIcons = new Image[5];

    private CurrencyWidget _currencyWidget;

    /// <summary>
    /// Cached in OnRefresh so that a gold-change event compares against the same cost without
    /// asking the zone again.
    /// </summary>
    private int _buildCost;


    //条件解锁
    private GameObject _goWarning;
    private TextMeshProUGUI _textWarning;

    public override void BindScriptComponent()
    {
        // The full-screen background button acts as a tap-outside-to-close area.
        rectTransform.Find("BtnRaycastBg").GetComponent<Button>().onClick.AddListener(OnClickClose);

        _btnBuild = rectTransform.Find("BtnBuild").GetComponent<Button>();
        _btnBuild.onClick.AddListener(OnBuildClick);
        _zoneName = rectTransform.Find("ZoneInfo/ZoneName").GetComponent<TextMeshProUGUI>();
        _zoneTypeIcon = rectTransform.Find("ZoneInfo/ZoneTypeIcon").GetComponent<Image>();
        _buildDesc = rectTransform.Find("ZoneFunction").GetComponent<TextMeshProUGUI>();
        _costText = rectTransform.Find("BtnBuild/Horizontal/TextCost").GetComponent<TextMeshProUGUI>();
        _costTime = rectTransform.Find("txt_TimeCost").GetComponent<TextMeshProUGUI>();
        _zoneIcon = rectTransform.Find("ZoneIcon").GetComponent<Image>();
        _goWarning = rectTransform.Find("m_goWarning").gameObject;
        _textWarning = rectTransform.Find("m_goWarning/m_textLevReq").GetComponent<TextMeshProUGUI>();

        _goSubZoneRoot = rectTransform.Find("SubZoneInfos").gameObject;
        for (int i = 0; i < 5; i++)
        {
            _subZoneIcons[i] = rectTransform.Find($"SubZoneInfos/m_imgTypeIcon{i}").GetComponent<Image>();
        }

        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget", true);
        // This popup's currency bar leaves out the research-point display.
        _currencyWidget.CloseResearchPoint();
    }

    public override void RegisterEvent()
    {
        // When gold changes while the popup is open, the cost colour and the build flag are
        // recomputed.
        AddUIEvent(ItemEvent.OnGoldChanged, RefreshBuildState);
    }

    public override void OnRefresh()
    {
        _currencyWidget.OnRefresh();

        // UserData must be a Zone, or the cast throws.
        _zone = (Zone)UserData;

        if (_zone.ExceptionPatientDesc != null)
        {
            GameSystemLocator.GuideSystem.TryToStartWeakGuide(WeakGuideModuleType.ZoneBuildWeakGuide);
        }


        _buildCost = _zone.GetBuildCost();
        _costText.text = _buildCost.ToCurrencyString();
        _zoneName.SetLocalizeText(_zone.ZoneInstConfig.Name);
        _costTime.text = _zone.ZoneInstConfig.BuildTime.FormatSecondsToHHMMSS();
        _zoneIcon.SetSprite(_zone.ZoneInstConfig.Icon);


        // A root district shows its sub-zones' icons in place of the description and type icon.
        // Other zones do the reverse.
        if (_zone.ZoneInstConfig.Rootdistrict)
        {

            // Only the first five sub-zones get icons. Unused icon slots are hidden.
            for (int i = 0; i < _zone.ZoneInstConfig.SubZoneInfos.Count && i < _subZoneIcons.Length; i++)
            {
                ZoneBaseInfoConfig config = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.Get(_zone.ZoneInstConfig.SubZoneInfos[i].ZoneBase);
                _subZoneIcons[i].SetSprite(config.Icon);
                _subZoneIcons[i].gameObject.SetActive(true);
            }
            // Hides the slots left over after the fill loop. For example, 2 sub-zones hide slots 2
            // to 4, while 7 sub-zones skip this loop entirely.
            for (int i = _zone.ZoneInstConfig.SubZoneInfos.Count; i < _subZoneIcons.Length; i++)
            {
                _subZoneIcons[i].gameObject.SetActive(false);
            }

            _buildDesc.enabled = false;
            _zoneTypeIcon.enabled = false;
            _goSubZoneRoot.SetActive(true);
        }
        else
        {
            _buildDesc.enabled = true;
            _zoneTypeIcon.enabled = true;
            _zoneTypeIcon.SetSprite(_zone.ZoneBaseInfo.Icon);
            _buildDesc.SetLocalizeText(_zone.ZoneBaseInfo.Desc);
            _goSubZoneRoot.SetActive(false);
        }


        // The locked branch hides the build button and shows the warning, and the unlocked
        // branch does the reverse.
        if (_zone.CanUnlock())
        {
            _goWarning.SetActive(false);
            _btnBuild.gameObject.SetActive(true);
        }
        else
        {
            // The warning text shows the GeValue of the first unlock condition only.
            _textWarning.text = _zone.ZoneInstConfig.UnlockConditions[0].GeValue.ToString();
            _goWarning.SetActive(true);
            _btnBuild.gameObject.SetActive(false);
        }

        // Runs after _buildCost is set, so the affordability check uses this zone's cost.
        RefreshBuildState();
        GameSystemLocator.CameraSystem.MoveCamera(_zone.BuildableMaker.transform.position, true, 0.2f);
    }

    private void OnBuildClick()
    {
        // When the player cannot afford it, the not-enough-item flow is shown for gold with the
        // exact cost, and no build is attempted.
        if (!_beAbleToBuild)
        {
            GameSystemUtils.OnNotEnoughItem((int)GameConfig.CurrencyType.Gold, _buildCost);
            return;
        }

        // The popup closes only when the zone reports a successful build. Otherwise it stays open.
        if (_zone.TryToBuild())
        {
            Close();
            GameSystemLocator.CameraSystem.CorrectCameraPosition(true);
        }
    }

    private void RefreshBuildState()
    {
        // Affordable costs use a fixed text colour, and unaffordable ones turn red.
        if (GameSystemLocator.PlayerSystem.HasEnoughItem((int)CurrencyType.Gold, _buildCost))
        {
            _beAbleToBuild = true;
            _costText.color = new Color(0.682352948f, 0.341176480f, 0.0627450943f);
        }
        else
        {
            _beAbleToBuild = false;
            _costText.color = Color.red;
        }
    }

    private void OnClickClose()
    {
        Close();
        GameSystemLocator.CameraSystem.CorrectCameraPosition(true);
    }
}
