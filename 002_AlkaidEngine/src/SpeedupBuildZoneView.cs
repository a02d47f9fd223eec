/*
 * Shows a zone under construction, counts its build time down and offers to finish it at once for
 * a cost checked against the player's diamonds. OnRefresh reads the Zone passed as UserData and
 * fetches the build end timestamp once. It then moves the camera to the zone and fills the name,
 * the icon, and either the sub-zone icons or the description. OnUpdate advances the countdown,
 * progress bar and cost each frame, and closes the view when time runs out. The speedup button
 * asks the zone to complete immediately, and OnDestroy runs the camera correction after the move
 * made in OnRefresh.
 */
using AlkaidEngine;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_SpeedupBuildZoneView", true, 10)]
public class SpeedupBuildZoneView : UIView
{
    /// <summary>
    /// Fixed at five slots. BindScriptComponent fills them from the children m_imgTypeIcon0 to
    /// m_imgTypeIcon4, and both refresh loops are bounded by this length.
    /// </summary>
    private Image[] _subZoneIcons = new Image[5];
    private Zone _zone;
    private TextMeshProUGUI _zoneName;
    private TextMeshProUGUI _zoneDesc;
    private TextMeshProUGUI _remainTime;
    private TextMeshProUGUI _speedupCost;
    private Image _imgProgress;
    private Image _imgIcon;
    private Image _zoneTypeIcon;
    private GameObject _goSubZoneRoot;
    private CurrencyWidget _currencyWidget;
    private long _endTime;
    private float _accumulateTime;
    private float _lastUpdataTime;
    /// <summary>
    /// Seconds left at refresh time. The countdown subtracts _cumulativeTime from this value
    /// instead of rereading the clock each frame.
    /// </summary>
    private int _remainSeconds;
    /// <summary>
    /// Last remaining time computed by OnUpdate. OnSpeedupBtnClick reuses it, so a click uses the
    /// value from the most recent frame.
    /// </summary>
    private float remainTime;
    private float _cumulativeTime;
    public override void BindScriptComponent()
    {
        Button btnClose = this.rectTransform.Find("BtnRaycastBg").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClickClose);

        _remainTime = this.rectTransform.Find("RemainTime").GetComponent<TextMeshProUGUI>();
        _zoneName = this.rectTransform.Find("ZoneInfo/ZoneName").GetComponent<TextMeshProUGUI>();
        _zoneTypeIcon = this.rectTransform.Find("ZoneInfo/ZoneTypeIcon").GetComponent<Image>();
        _zoneDesc = this.rectTransform.Find("ZoneFunction").GetComponent<TextMeshProUGUI>();
        _speedupCost = this.rectTransform.Find("BtnLevelUp/Horizontal/TextCost").GetComponent<TextMeshProUGUI>();
        Button btnSpeedup = this.rectTransform.Find("BtnLevelUp").GetComponent<Button>();
        btnSpeedup.onClick.AddListener(OnSpeedupBtnClick);

        _imgProgress = this.rectTransform.Find("ImgProgressMask/ImgProgress").GetComponent<Image>();
        _imgIcon = this.rectTransform.Find("ZoneIcon").GetComponent<Image>();

        _goSubZoneRoot = this.rectTransform.Find("SubZoneInfos").gameObject;
        // The bound must match the five-slot array created above.
        for (int i = 0; i < 5; i++)
        {
            _subZoneIcons[i] = this.rectTransform.Find($"SubZoneInfos/m_imgTypeIcon{i}").GetComponent<Image>();
        }
        _currencyWidget = CreateWidget<CurrencyWidget>(this.rectTransform, "CurrencyTopWidget");
        _currencyWidget.CloseResearchPoint();
    }

    public override void OnRefresh()
    {
        _currencyWidget.OnRefresh();

        // UserData must be a Zone; for anything else the as-cast gives null and the next line
        // throws on _zone.Id.
        _zone = UserData as Zone;

        _endTime = GameSystemLocator.PlayerSystem.GetBuildingTaskEndTimestamp(_zone.Id);

        _zoneName.SetLocalizeText(_zone.ZoneInstConfig.Name);
        _imgIcon.SetSprite(_zone.ZoneInstConfig.Icon);
        GameSystemLocator.CameraSystem.MoveCamera(_zone.BuildableMaker.transform.position, true);
        // Example: an end timestamp of 1000 and a current time of 940 give 60 seconds. An end time
        // already passed gives zero or less, and the first OnUpdate then closes the view.
        _remainSeconds = (int)(_endTime - TimeUtil.GetCurrentTimestampInSeconds());
        // Reset so that a reopened view counts down from the new _remainSeconds.
        _cumulativeTime = 0;
        // Root districts show sub-zone icons and hide the description and type icon. Other zones
        // show the description and type icon and hide the sub-zone row.
        if(_zone.ZoneInstConfig.Rootdistrict)
        {
            _goSubZoneRoot.SetActive(true);
            for(int i = 0; i < _zone.ZoneInstConfig.SubZoneInfos.Count && i < _subZoneIcons.Length; ++i)
            {
                ZoneBaseInfoConfig config   = Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.Get(_zone.ZoneInstConfig.SubZoneInfos[i].ZoneBase);
                _subZoneIcons[i].SetSprite( config.Icon);
                _subZoneIcons[i].gameObject.SetActive(true);
            }
            // Hides the slots left over when there are fewer than five sub-zones. With five or
            // more sub-zones this loop runs zero times.
            for(int i = _zone.ZoneInstConfig.SubZoneInfos.Count; i < _subZoneIcons.Length; ++i)
            {
                _subZoneIcons[i].gameObject.SetActive(false);
            }

            _zoneDesc.enabled = false;
            _zoneTypeIcon.enabled = false;
        }
        else
        {
            _zoneDesc.enabled = true;
            _zoneTypeIcon.enabled = true;
            _zoneTypeIcon.SetSprite(_zone.ZoneBaseInfo.Icon);
            _zoneDesc.SetLocalizeText(_zone.ZoneBaseInfo.Desc);
            _goSubZoneRoot.SetActive(false);
        }

    }

    public override void OnUpdate()
    {
        // Example: 60 seconds at refresh and 15.5 seconds of accumulated frame time give 44.5,
        // which is shown as 44.
        remainTime = _remainSeconds - _cumulativeTime;

        if (remainTime <= 0)
        {
            _remainTime.text = "0";
            Close();
        }
        else
        {
            _remainTime.text = NumberExtension.FormatSecondsToHHMMSS((int)remainTime);
        }
        // Fills from 0 toward 1 as time runs out: a BuildTime of 100 and a remainTime of 25 give
        // 0.75. This line still runs in the same frame after Close() is called above.
        _imgProgress.fillAmount = (_zone.ZoneInstConfig.BuildTime - remainTime) / _zone.ZoneInstConfig.BuildTime;

        // Added after drawing, so the first frame shows the full remaining time.
        _cumulativeTime += GameTime.DeltaTime;

        // Zone 301101 always shows a cost of 0 in the affordable color and skips both the formula
        // and the diamond check.
        if (_zone.Id == 301101)
        {
            _speedupCost.color = new Color(0.682352948f, 0.341176480f, 0.06274510f);
            _speedupCost.text = "0";
        }
        else
        {
            // The cost is computed from the whole seconds left, so it changes as the countdown
            // runs.
            int costByTime = Formula.GetCostZoneBuildImmediatelyComplete((int)remainTime);
            _speedupCost.text = costByTime.ToCurrencyString();
            // The label turns red when the player lacks that many diamonds. Otherwise it uses the
            // same color as the zero-cost case.
            if (GameSystemLocator.PlayerSystem.HasEnoughItem((int)ItemID.Diamond, costByTime))
            {
                _speedupCost.color = new Color(0.682352948f, 0.341176480f, 0.06274510f);
            }
            else
            {
                _speedupCost.color = Color.red;
            }
        }

    }


    public void OnSpeedupBtnClick()
    {
        // Unity's bool conversion is false once the cost label has been destroyed, and the click
        // is ignored then.
        if (!_speedupCost) return;
        // Zone 301101 first gets BuildingCompleteForGuide and then still goes through the normal
        // immediate-completion attempt below.
        if(_zone.Id == 301101)
        {
            _zone.BuildingCompleteForGuide();
        }

        // The view stays open when TryBuildingCompleteImediate returns false.
        if (_zone.TryBuildingCompleteImediate((int)remainTime))
        {
            Close();
        }
    }

    public void OnClickClose()
    {
        Close();
    }

    public override void OnDestroy()
    {
        GameSystemLocator.CameraSystem.CorrectCameraPosition(true);
    }
}
