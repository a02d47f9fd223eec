/*
 * Shows a warning badge tied to one zone, with an icon and a localized message for that zone's
 * current WarningType. InitZoneId must run first: it stores the zone id and caches the name of the
 * zone's first staff type for the LackStaff message. SetWarningContent and the RemoveWarning event
 * both ignore other zone ids, so many badges can share the same broadcasts.
 */
using AlkaidEngine;
using DG.Tweening;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ZoneWarnTipWidget : UIWidget
{
    private Image _imgbg;
    private TextMeshProUGUI _text;
    private Image _imgTipType;
    /// <summary>
    /// This stays zero until InitZoneId runs, so before that only calls for zone id 0 pass the
    /// filters.
    /// </summary>
    private int _zoneId;
    private string _staffName;
    public override void BindScriptComponent()
    {
        _imgbg = FindChildComponent<Image>("m_imgbg");
        _text = FindChildComponent<TextMeshProUGUI>("m_text");
        _imgTipType = FindChildComponent<Image>("Image/m_imgTipType");
    }

    public override void RegisterEvent()
    {
        // A RemoveWarning event hides this badge only when it carries this badge's zone id.
        AddUIEvent<int>(ZoneEvent.RemoveWarning, CloseWarm);
    }

    void CloseWarm(int id)
    {
        if (id != _zoneId)
        {
            return;
        }
        this.gameObject.SetActive(false);
    }

    public void InitZoneId(Zone currentZone)
    {
        _zoneId = currentZone.Id;
        // The name is cached once here, so later staff changes appear only after InitZoneId is
        // called again.
        var staff = currentZone.GetStaffByIndex(0);
        _staffName = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable
            .Get(staff.StaffType).Name;
    }

    public void SetWarningContent(int zoneId, WarningType type)
    {
        if (zoneId != _zoneId)
        {
            return;
        }

        // With None, the badge is hidden and no switch case matches, so the previous icon and text
        // stay in place.
        if (type == WarningType.None)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }

        switch (type)
        {
            case WarningType.LackFacility:
                _imgTipType.SetSprite("T_Btn_Facility_New");
                _text.text = ModuleLocator.Localization.GetString("9500003");
                break;
            case WarningType.LackStaff:
                _imgTipType.SetSprite("T_Btn_Staff_New");
                // The cached staff name is localized and passed as the format argument of message
                // 9500004.
                _text.text = ModuleLocator.Localization.GetString("9500004", _staffName.Localize());
                break;
            case WarningType.QueueMaxLimit:
                _imgTipType.SetSprite("T_Icon_LongQueue");
                _text.text = ModuleLocator.Localization.GetString("9500005");
                break;
        }
    }

}
