/*
 * Explains one warning and offers ways to resolve it. The caller passes a WarningMsgParams as
 * UserData, and OnRefresh dispatches on its WarningType to a method that fills the icon, title,
 * content and solution text. That text comes from the positional UserData objects and from
 * localization keys. Queue-limit warnings use a row of three solution buttons, each hidden when
 * there is nothing for it to act on. The other warnings hide that row and use a single default
 * button whose sprite depends on the type. Every handled click opens a build, speedup or facility
 * upgrade view for the target, then closes this popup.
 */
using AlkaidEngine;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Input for WarningMsgDetailView. The layout of UserData depends on WarningType. IllnessLocked
/// puts a Patient at index 0, and QueueMaxLimit puts a Zone at index 0. LackZone, LackFacility and
/// LackStaff put a Zone at index 0 and a Patient, Facility or Staff at index 1. LackFunction reads
/// a ZoneFunctionTypeConfig at index 2, and its click handler reads a Zone at index 0.
/// </summary>
public class WarningMsgParams
{
    public WarningType WarningType;
    public object[] UserData;
}

[View(UILayer.Popup, "UP_WarningMsgDetailView", false, 10)]
public class WarningMsgDetailView : UIView
{
    private Image _imgIcon;
    private TextMeshProUGUI _textTitle;
    private TextMeshProUGUI _textContent;
    private Button _btnClose;
    private HorizontalLayoutGroup _horizontalLayoutGroup;
    /// <summary>
    /// The label inside the default solution button.
    /// </summary>
    private TextMeshProUGUI _textSloution;
    private Button _btnSolution1;
    private Button _btnSolution2;
    private Button _btnSolution3;
    private Button _btnDefaultSolution;
    private WarningMsgParams _msgParams;
    public override void BindScriptComponent()
    {
        _imgIcon = FindChildComponent<Image>("m_imgIcon");
        _textTitle = FindChildComponent<TextMeshProUGUI>("m_textTitle");
        _textContent = FindChildComponent<TextMeshProUGUI>("m_textContent");
        _btnClose = FindChildComponent<Button>("m_btnTapToClose");
        _btnClose.onClick.AddListener(OnClickClose);

        _horizontalLayoutGroup = FindChildComponent<HorizontalLayoutGroup>("HorizontalLayoutGroup");
        _btnSolution1 = FindChildComponent<Button>("HorizontalLayoutGroup/m_btnSolution1");
        _btnSolution1.onClick.AddListener(OnClickSolution1);
        _btnSolution2 = FindChildComponent<Button>("HorizontalLayoutGroup/m_btnSolution2");
        _btnSolution2.onClick.AddListener(OnClickSolution2);
        _btnSolution3 = FindChildComponent<Button>("HorizontalLayoutGroup/m_btnSolution3");
        _btnSolution3.onClick.AddListener(OnClickSolution3);

        _btnDefaultSolution = FindChildComponent<Button>("m_btnDefaultSolution");
        _btnDefaultSolution.onClick.AddListener(OnClickDefaultSolution);

        _textSloution = FindChildComponent<TextMeshProUGUI>("m_btnDefaultSolution/m_textSolution");
    }

    public override void OnRefresh()
    {
        _msgParams = UserData as WarningMsgParams;

        SetDetailContent();
    }

    private void SetDetailContent()
    {
        // A WarningType without a case here leaves the children as they already were.
        switch (_msgParams.WarningType)
        {
            case WarningType.IllnessLocked:
                SetDetailWhenIllnessLocked();
                break;
            case WarningType.LackZone:
                SetDetailContentWhenLackZone();
                break;
            case WarningType.LackFacility:
                SetDetailContentWhenLackFacility();
                break;
            case WarningType.LackFunction:
                SetDetailContentWhenLackFunction();
                break;
            case WarningType.QueueMaxLimit:
                SetDetailContentWhenQueueMaxLimit();
                break;
            case WarningType.LackStaff:
                SetDetailContentWhenLackStaff();
                break;
        }
    }

    private void SetDetailWhenIllnessLocked()
    {
        // UserData[0] must be a Patient; for any other object the as-cast gives null and this line
        // throws.
        Illness illness = (_msgParams.UserData[0] as Patient).Illness;
        _imgIcon.SetSprite(illness.Icon);
        _textTitle.text = ModuleLocator.Localization.GetString("9000001");
        _textContent.text = string.Format(ModuleLocator.Localization.GetString("9000002"), illness.Name);
        _textSloution.text = ModuleLocator.Localization.GetString("9000010");
        // This warning uses only the default solution button, so the row of three is hidden.
        _horizontalLayoutGroup.gameObject.SetActive(false);
    }

    private void SetDetailContentWhenQueueMaxLimit()
    {
        _imgIcon.SetSprite("T_Icon_Warning_LongWait");
        _textTitle.text = ModuleLocator.Localization.GetString("9000005");
        _textContent.text = ModuleLocator.Localization.GetString("9000009");
        // This warning uses only the row of three buttons. Each button is hidden below when its
        // lookup returns null, and the matching click handler repeats the same lookup to find its
        // target.
        _btnDefaultSolution.gameObject.SetActive(false);

        Zone zone = _msgParams.UserData[0] as Zone;
        if (Singleton<SimulateDirector>.Instance.GetBuildableZoneInSiblings(zone) == null)
        {
            _btnSolution1.gameObject.SetActive(false);
        }

        if (zone.GetAUpgradeableFacility(FacilityFunctionType.Base) == null)
        {
            _btnSolution2.gameObject.SetActive(false);
        }

        if (zone.GetAUpgradeableStaff() == null)
        {
            _btnSolution3.gameObject.SetActive(false);
        }

    }

    private void SetDetailContentWhenLackZone()
    {
        Zone zone = _msgParams.UserData[0] as Zone;
        Patient patient = _msgParams.UserData[1] as Patient;
        _imgIcon.SetSprite(zone.ZoneBaseInfo.Icon);

        // DT zones also name the patient's illness, so UserData[1] must be a Patient there. Other
        // zones use only the zone's type name.
        if (zone.IsDTZone())
        {
            _textContent.text = string.Format(ModuleLocator.Localization.GetString("9000006"),
            GameConfig.LocalizationExtension.Localize(zone.ZoneBaseInfo.TypeName),
            GameConfig.LocalizationExtension.Localize(patient.Illness.Name));
        }
        else
        {
            _textContent.text = string.Format(ModuleLocator.Localization.GetString("9000041"),
            GameConfig.LocalizationExtension.Localize(zone.ZoneBaseInfo.TypeName));
        }

        // The title format is shared with the facility and staff warnings, and each one fills it
        // with its own localized name.
        _textTitle.text = string.Format(ModuleLocator.Localization.GetString("9000003"), GameConfig.LocalizationExtension.Localize(zone.ZoneBaseInfo.TypeName));
        _textSloution.text = ModuleLocator.Localization.GetString("9000011");
        _horizontalLayoutGroup.gameObject.SetActive(false);
        // The sprite matches the build or speedup action that OnClickDefaultSolution takes for
        // this type.
        _btnDefaultSolution.image.SetSprite("T_Btn_Zone_New");
    }


    void SetDetailContentWhenLackFacility()
    {
        Zone zone = _msgParams.UserData[0] as Zone;
        Facility facility = _msgParams.UserData[1] as Facility;
        _imgIcon.SetSprite(facility.FacilityBaseInfoConfig.Icon);
        _textTitle.text = string.Format(ModuleLocator.Localization.GetString("9000003"), GameConfig.LocalizationExtension.Localize(facility.FacilityBaseInfoConfig.Name));
        _textContent.text = string.Format(ModuleLocator.Localization.GetString("9000007"), GameConfig.LocalizationExtension.Localize(facility.FacilityBaseInfoConfig.Name), GameConfig.LocalizationExtension.Localize(zone.ZoneBaseInfo.TypeName));
        _textSloution.text = ModuleLocator.Localization.GetString("9000016");
        _horizontalLayoutGroup.gameObject.SetActive(false);
        _btnDefaultSolution.image.SetSprite("T_Btn_Facility_New");
    }

    void SetDetailContentWhenLackStaff()
    {
        Zone zone = _msgParams.UserData[0] as Zone;
        Staff staff = _msgParams.UserData[1] as Staff;
        // The icon and name come from the config entry for the staff's type, not from the Staff
        // object itself.
        StaffTypeInfoConfig staffTypeInfo = Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.GetOrDefault(staff.StaffType);
        _imgIcon.SetSprite(staffTypeInfo.Icon);
        _textTitle.text = string.Format(ModuleLocator.Localization.GetString("9000003"), GameConfig.LocalizationExtension.Localize(staffTypeInfo.Name));
        _textContent.text = string.Format(ModuleLocator.Localization.GetString("9000007"),  GameConfig.LocalizationExtension.Localize(staffTypeInfo.Name), GameConfig.LocalizationExtension.Localize(zone.ZoneBaseInfo.TypeName));
        _textSloution.text = ModuleLocator.Localization.GetString("9000013");
        _horizontalLayoutGroup.gameObject.SetActive(false);
        _btnDefaultSolution.image.SetSprite("T_Btn_Staff_New");
    }

    void SetDetailContentWhenLackFunction()
    { 
        // A direct cast, so it throws if index 2 holds anything else. Indices 0 and 1 are not read
        // here, though the default click uses index 0 as the zone.
        ZoneFunctionTypeConfig functionType=(ZoneFunctionTypeConfig)_msgParams.UserData[2];
        _imgIcon.SetSprite(functionType.Icon);
        _textTitle.text = ModuleLocator.Localization.GetString("9000004");
        _textContent.text = ModuleLocator.Localization.GetString("9000008");
        _horizontalLayoutGroup.gameObject.SetActive(false);
        _textSloution.text = ModuleLocator.Localization.GetString("9000012");
        _btnDefaultSolution.image.SetSprite("T_Btn_Zone_New");
    }

    private void OnClickClose()
    {
        Close();
    }

    private void OnClickSolution1()
    {
        Zone zone=_msgParams.UserData[0] as Zone;
        Zone buildableZone=Singleton<SimulateDirector>.Instance.GetBuildableZoneInSiblings(zone);
        // The sibling is looked up again at click time. A zone in E_Building state opens the
        // speedup popup, and any other state opens the build popup.
        if (buildableZone.ZoneState == ZoneState.E_Building)
            ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(buildableZone);
        else
            ModuleLocator.UI.ShowUI<BuildZoneView>(buildableZone);
        Close();
    }

    private void OnClickSolution2()
    {
        Zone zone = _msgParams.UserData[0] as Zone;
        Facility facility = zone.GetAUpgradeableFacility(FacilityFunctionType.Base);
        // This is the same facility lookup that decided whether this button was shown.
        ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone, facility);
        Close();
    }

    private void OnClickSolution3()
    {
        Zone zone = _msgParams.UserData[0] as Zone;
        Staff staff = zone.GetAUpgradeableStaff();
        // Staff upgrades also open FacilityUpgradeView, passing the staff where Solution2 passes a
        // facility.
        ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zone, staff);
        Close();
    }

    private void OnClickDefaultSolution()
    {
        // IllnessLocked and QueueMaxLimit have no case, so the default button does nothing for
        // them.
        switch (_msgParams.WarningType)
        {
            case WarningType.LackFacility:
                Zone zoneByFacility = _msgParams.UserData[0] as Zone;
                Facility facility = _msgParams.UserData[1] as Facility;
                ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zoneByFacility, facility);
                Close();
                break;
            case WarningType.LackStaff:
                Zone zoneByStaff = _msgParams.UserData[0] as Zone;
                Staff staff = _msgParams.UserData[1] as Staff;
                ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zoneByStaff, staff);
                Close();
                break;
            case WarningType.LackFunction:
                Zone zoneByFunction = _msgParams.UserData[0] as Zone;
                // Only the zone is passed; the function config at UserData[2] is not.
                ModuleLocator.UI.ShowUI<FacilityUpgradeView>(zoneByFunction);
                Close();
                break;
            case WarningType.LackZone:
                Zone zone = _msgParams.UserData[0] as Zone;
                // This branch uses IsInBuilding, while OnClickSolution1 compares ZoneState with
                // E_Building.
                if (zone.IsInBuilding())
                    ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(zone);
                else
                    ModuleLocator.UI.ShowUI<BuildZoneView>(zone);
                Close();
                break;
        }

    }
}
