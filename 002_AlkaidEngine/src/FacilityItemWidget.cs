/*
 * Shows one selectable facility slot: level text, icon, background, grayscale and plus markers,
 * all drawn from the Facility assigned through the property. BindScriptComponent looks up child
 * objects by name, and it must run before Facility is set, because InitFacility writes to those
 * components. Clicking the slot sends the facility id through SelectBroadcast, and
 * OnFacilitySelect shows the selection flag only on the slot whose id matches. Upgrade and built
 * events refresh the level display, OnZoneUpgrade reveals slots whose zone upgrade lifts the build
 * lock, and RefreshRecommendState switches the recommend marker. The slot stays hidden while
 * building is locked.
 */
using System;
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FacilityItemWidget : UIWidget
{
    /// <summary>
    /// Passed by ref to the two-argument SetActive in SetActive; OnZoneUpgrade reads it to decide
    /// whether a built slot must be shown again.
    /// </summary>
    private bool _visible = true;
    private GameObject _selectFlag;
    private Image _icon;
    private Image _iconBg;
    private Image _plusImage;
    private Image _levelImageBG;
    private Image _plusImageRecommand;
    private TextMeshProUGUI _level;
    private Facility _facility;
    /// <summary>
    /// Captured when Facility is assigned; OnZoneUpgrade clears it once the facility is no longer
    /// build-locked.
    /// </summary>
    private bool _isLocked;
    public Facility Facility
    {
        get { return _facility;}
        set
        {
            _facility = value;
            // Assigning a facility redraws the whole slot.
            InitFacility(_facility);
        }
    }
    private void InitFacility(Facility facility)
    {
        _isLocked = facility.IsBuildLocked();
        _level.enabled = facility.Level != 0;
        _level.text = facility.Level.ToString();
        _icon.SetSprite(facility.FacilityBaseInfoConfig.Icon);
        
        //如果未激活,而且解锁了，就显示加号
        var showPlus = facility.Level == 0 && !_isLocked;
        _plusImage.gameObject.SetActive(showPlus);
        //这里如果装置没有激活。就黑白
        _icon.ToggleGrayscale(facility.Level == 0);
    
        if (facility.Level == 0)
        {
            _iconBg.SetSprite("T_ui_ssjs_pattern_006");
        }
        else
        {
            _iconBg.SetSprite("T_ui_ssjs_pattern_005");
        }
    
        _levelImageBG.gameObject.SetActive(facility.Level != 0);
        // Shown for every unbuilt facility here; RefreshRecommendState later narrows it to the
        // Recommand state.
        _plusImageRecommand.gameObject.SetActive(facility.Level == 0);
        
        // Build-locked slots start hidden.
        SetActive(!_isLocked);
    }
    
    public Action<int> SelectBroadcast { get; set; }
    
    public override void BindScriptComponent()
    {
        _selectFlag = this.rectTransform.Find("SelectFlag").gameObject;
        _iconBg = this.rectTransform.Find("Icon_Bg").GetComponent<Image>();
        _icon = this.rectTransform.Find("Icon").GetComponent<Image>();
        _level = this.rectTransform.Find("Level").GetComponent<TextMeshProUGUI>();
        _plusImage = this.rectTransform.Find("PlusImage").GetComponent<Image>();
        _levelImageBG = this.rectTransform.Find("LevelBG").GetComponent<Image>();
        _plusImageRecommand = this.rectTransform.Find("PlusImageRecommand").GetComponent<Image>();
        this.rectTransform.Find("BtnSelect").GetComponent<Button>().onClick.AddListener(OnSelectBtnClick);
    }
    
    public override void RegisterEvent()
    {
        // Both events share one handler, which filters by facility id.
        AddUIEvent<Facility>(FacilityEvent.OnFacilityUpgrade,OnFacilityStateChange);
        AddUIEvent<Facility>(FacilityEvent.OnFacilityBuilt,OnFacilityStateChange);
    }
    
    public void OnSelectBtnClick()
    {
        SelectBroadcast?.Invoke(Facility.Id);
    }
    
    public void OnFacilitySelect(int facilityId)
    {
        // Each slot with another id clears its flag, so calling this on every slot leaves at most
        // one flag shown.
        if (facilityId == Facility.Id)
        {
            _selectFlag.SetActive(true);
        }
        else
        {
            _selectFlag.SetActive(false);
        }
    }
    
    public void OnZoneUpgrade(int zoneId)
    {
        if (zoneId != _facility.Zone.Id)
        {
            return;
        }
        
        // A built facility needs no unlock handling; it is only shown again if it was hidden.
        if (_facility.Level != 0)
        {
            if (!_visible)
            {
                SetActive(true);
            }
            return;
        }
        
        // Acts only on the change from locked to unlocked. The plus stays hidden while the state
        // is still Locked.
        if (!_facility.IsBuildLocked() && _isLocked)
        {
            _isLocked = false;
            if (_facility.State == FacilityState.Locked)
            {
                _plusImage.gameObject.SetActive(false);
            } 
            else
            {
                _plusImage.gameObject.SetActive(true);
            }
            SetActive(true);
        }
    }

    public void RefreshRecommendState()
    {
        // Level 0 and level 1 slots are updated; higher levels keep their markers.
        if (_facility.Level > 1) return;
        var state = _facility.State;
        _plusImageRecommand.gameObject.SetActive(state == FacilityState.Recommand);
        
        // The recommend marker takes the place of the plain plus.
        if (_plusImageRecommand.gameObject.activeSelf) _plusImage.gameObject.SetActive(false);
        
        
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Drops the subscribers so the owner's callback is no longer held.
        SelectBroadcast = null;
    }

    private void OnFacilityStateChange(Facility facility)
    {
        // The level and icon are read from this slot's own facility, not from the event argument.
        if (_facility == null || _facility.Id != facility.Id) return;
        _level.text = _facility.Level.ToString();
        _level.enabled = true;
        _icon.SetSprite(_facility.FacilityBaseInfoConfig.Icon);
        // Only the first level, the point where the facility becomes built, switches from the
        // unbuilt look; later upgrades refresh just the text and icon.
        if (_facility.Level != 1) return;
        _plusImage.gameObject.SetActive(false);
        _levelImageBG.gameObject.SetActive(true);
        _plusImage.ToggleGrayscale(false);
        _plusImageRecommand.gameObject.SetActive(false);
        _icon.ToggleGrayscale(false);
        _iconBg.SetSprite("T_ui_ssjs_pattern_005");
    }
    
    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active, ref _visible);
    }
}
