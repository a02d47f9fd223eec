/*
 * Shows a tip for one zone function. FunctionTipsParams carries the function config and an
 * optional Zone, and FunctionTipsView reads it from UserData in OnRefresh. The view fills in the
 * function's icon, name and text and lists curable illnesses present on the current map. It then
 * shows one of three panels: the zone to build or visit, the facilities and timing of an unlocked
 * zone, or a heads-up when no zone is found. When no zone is given, it searches the hospital
 * dispatch system, and the zone, service node and facility list it finds are kept in fields for
 * the build buttons.
 */
using System.Collections.Generic;
using AlkaidEngine;
using GameConfig;
using ProtoHelper;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Payload handed to FunctionTipsView as UserData; Zone may be null, in which case the view looks
/// up a zone itself.
/// </summary>
public class FunctionTipsParams
{
    public Zone Zone;
    public ZoneFunctionTypeConfig FunctionConfig;

    public FunctionTipsParams(Zone zone, GameConfig.ZoneFunctionTypeConfig functionConfig)
    {
        Zone = zone;
        FunctionConfig = functionConfig;
    }
}

[View(UILayer.Tips, "UP_FunctionTipsView",followInputFocus:false)]
public class FunctionTipsView : UIView
{
    //功能信息管理
    private Zone _zone;
    /// <summary>
    /// Filled by SetFacilityStateList on the unlocked-zone path and read by
    /// OnClick_btnBuildFacilityBtn; the build button sits in the facility panel, which only that
    /// path can show.
    /// </summary>
    List<FacilityMetaNode> _facilityMetaNodes;
    /// <summary>
    /// Service node for the function in the shown zone, read by SetupAttribute and
    /// SetFacilityStateList.
    /// </summary>
    ServiceNode _serviceNode;

    // 功能信息
    internal struct FacilityIconItem
    {
        /// <summary>
        /// Icon of one required-facility slot; Warning is shown on it while that facility is
        /// unbuilt.
        /// </summary>
        public Image Icon;
        public Image Warning;
    }

    GameObject _attributeGo2;
    private Button _btnCloseToTap;
    private Image _imgIcon;
    private TMPro.TextMeshProUGUI _textName;
    private TMPro.TextMeshProUGUI _textDesc;
    private GameObject _goAttribute;
    private TMPro.TextMeshProUGUI _textattributeTitle1;
    private TMPro.TextMeshProUGUI _textattribute1;
    private TMPro.TextMeshProUGUI _textattributeTitle2;
    private TMPro.TextMeshProUGUI _textattribute2;
    private GameObject _goNecessaryIllness;
    private FacilityIconItem[] _facilityIconItems = new FacilityIconItem[3];
    /// <summary>
    /// Six illness buttons; SetIllnessList reads at most six list entries.
    /// </summary>
    private Button[] _btnIllnessIcons = new Button[6];
    private TMPro.TextMeshProUGUI _textAllIllness;
    private GameObject _goRequireFacilities;
    private Button _btnBuildFacility;
    private GameObject _goRequireZone;
    private Image _imgZoneIcon;
    private TMPro.TextMeshProUGUI _textZoneName;
    private Button _btnBuildZone;
    private TMPro.TextMeshProUGUI _textOPType;
    private GameObject _goHeadsup;
    private Image m_imgAttribute1;
    private Image m_imgAttribute2;

    public override void BindScriptComponent()
    {
        _btnCloseToTap = FindChildComponent<Button>("m_btnCloseToTap");
        _imgIcon = FindChildComponent<Image>("Content/m_transFunctionInfo/m_imgIcon");
        _textName = FindChildComponent<TMPro.TextMeshProUGUI>("Content/m_transFunctionInfo/m_textName");
        _textDesc = FindChildComponent<TMPro.TextMeshProUGUI>("Content/m_transFunctionInfo/m_textDesc");
        _goAttribute = FindChild("Content/m_transFunctionInfo/m_goAttribute").gameObject;
        _textattributeTitle1 = FindChildComponent<TMPro.TextMeshProUGUI>("Content/m_transFunctionInfo/m_goAttribute/m_attribute1/m_textattributeTitle1");
        _textattribute1 = FindChildComponent<TMPro.TextMeshProUGUI>("Content/m_transFunctionInfo/m_goAttribute/m_attribute1/Image/m_textattribute1");
        m_imgAttribute1 = FindChildComponent<Image>("Content/m_transFunctionInfo/m_goAttribute/m_attribute1/m_imgAttribute1");
        _textattributeTitle2 = FindChildComponent<TMPro.TextMeshProUGUI>("Content/m_transFunctionInfo/m_goAttribute/m_attribute2/m_textattributeTitle2");
        _textattribute2 = FindChildComponent<TMPro.TextMeshProUGUI>("Content/m_transFunctionInfo/m_goAttribute/m_attribute2/Image/m_textattribute2");
        m_imgAttribute2 = FindChildComponent<Image>("Content/m_transFunctionInfo/m_goAttribute/m_attribute2/m_imgAttribute2");
        _goNecessaryIllness = FindChild("Content/m_goNecessaryIllness").gameObject;
        for (int i = 0; i < 6; i++)
        {
            _btnIllnessIcons[i] = FindChildComponent<Button>($"Content/m_goNecessaryIllness/m_btnIllnessIcon{i}");
        }

        _goRequireFacilities = FindChild("Content/m_goRequireFacilities").gameObject;
        _textAllIllness = FindChildComponent<TMPro.TextMeshProUGUI>("Content/m_goNecessaryIllness/m_textAllIllness");
        for (int i = 0; i < 3; i++)
        {
            FacilityIconItem item = new FacilityIconItem();
            item.Icon = FindChildComponent<Image>($"Content/m_goRequireFacilities/m_imgFacilityIcon{i}");
            item.Warning =
                FindChildComponent<Image>($"Content/m_goRequireFacilities/m_imgFacilityIcon{i}/m_imgWarning"); // 感叹号
            _facilityIconItems[i] = item;
        }

        _btnBuildFacility = FindChildComponent<Button>("Content/m_goRequireFacilities/m_btnBuildFacility");
        _goRequireZone = FindChild("Content/m_goRequireZone").gameObject;
        _imgZoneIcon = FindChildComponent<Image>("Content/m_goRequireZone/m_imgZoneIcon");
        _textZoneName = FindChildComponent<TMPro.TextMeshProUGUI>("Content/m_goRequireZone/m_imgZoneIcon/m_textZoneName");
        _btnBuildZone = FindChildComponent<Button>("Content/m_goRequireZone/m_btnBuildZone");
        _textOPType = FindChildComponent<TMPro.TextMeshProUGUI>("Content/m_goRequireZone/m_btnBuildZone/m_textOPType");
        _goHeadsup = FindChild("Content/m_goHeadsup").gameObject;
        _btnCloseToTap.onClick.AddListener(OnClick_btnCloseToTapBtn);
        _btnBuildFacility.onClick.AddListener(OnClick_btnBuildFacilityBtn);
        _btnBuildZone.onClick.AddListener(OnClick_btnBuildZoneBtn);
    }

    //------点击事件--------
    private void OnClick_btnCloseToTapBtn()
    {
        Close();
    }
    
    /// <summary>
    /// Opens the upgrade view for the first facility, in meta-node order, that exists but is not
    /// built, then closes this tip whether or not one was found.
    /// </summary>
    void OnClick_btnBuildFacilityBtn()
    {
        for (int i = 0; i < _facilityMetaNodes.Count; i++)
        {
            var facility = _zone.GetFacilityByID(_facilityMetaNodes[i]._facilityInstanceID);
            if (facility != null && !facility.HasBuilt())
            {
                //  打开未建造/建造中的设施
                ModuleLocator.UI.ShowUI<FacilityUpgradeView>(_zone, facility);
                break;
            }
        }

        Close();
    }

    void OnClick_btnBuildZoneBtn()
    {
        // All views except GameMainView are closed first, then the zone's state picks the next
        // view; E_PendingRibbonCutting and states not listed open nothing.
        ModuleLocator.UI.CloseAllWithOut<GameMainView>();

        switch (_zone.ZoneState)
        {
            case ZoneState.E_Unlocked:
                ModuleLocator.UI.ShowUI<FacilityUpgradeView>(_zone);
                break;
            case ZoneState.E_Building:
                ModuleLocator.UI.ShowUI<SpeedupBuildZoneView>(_zone);
                break;
            case ZoneState.E_PendingRibbonCutting:
                break;
            case ZoneState.E_CanUnlock:
                ModuleLocator.UI.ShowUI<BuildZoneView>(_zone);
                break;
        }
    }

    private void OnClick_btnIllnessIconBtn(IllnessConfig illnessConfig)
    {
    }

    public override void BindMemberProperty()
    {
        // Kept separately so SetupAttribute can show or hide the second attribute row.
        _attributeGo2 = FindChild("Content/m_transFunctionInfo/m_goAttribute/m_attribute2").gameObject;
    }

    // 刷新数据
    public override void OnRefresh()
    {
        FunctionTipsParams param = (FunctionTipsParams)UserData;
        SetFunctionInfo(param.FunctionConfig);
        _zone = param.Zone;
        // The heads-up is hidden on each refresh and shown again only when no zone can be found.
        _goHeadsup.SetActive(false);
        // The illness panel appears only for a non-empty CureIllnessList, which also keeps
        // SetIllnessList's read of the first entry in range.
        if (param.FunctionConfig.CureIllnessList.Count > 0)
        {
            _goNecessaryIllness.gameObject.SetActive(true);
            SetIllnessList(param.FunctionConfig);
        }
        else
        {
            _goNecessaryIllness.gameObject.SetActive(false);
        }

        if (_zone == null)
        {
            // 尝试从待解锁的区域中找
            _goAttribute.gameObject.SetActive(false);
            // Candidates come from the dispatch system by function id, and the first candidate
            // with a DT node of this function type is taken. If there are candidates but none
            // matches, _zone stays null and the heads-up shows. GetZoneByFunction is used only
            // when the candidate list is empty.
            var candidateZones = GameSystemLocator.HospitalDispatchSystem.GetAvailableZonesByFunction((1,param.FunctionConfig.Id));
            if (candidateZones.Count > 0)
            {
                foreach (var candidateZone in candidateZones)
                {
                    foreach (var dtNode in candidateZone.DTNodes)
                    {
                        if (dtNode.FunctionType == param.FunctionConfig.Id)
                        {
                            _zone = candidateZone;
                            // Leaves only the inner loop; the check below stops the outer one.
                            break;
                        }
                    }

                    if (_zone != null)
                    {
                        break;
                    }
                }
            }
            else
            {
                _zone =GameSystemLocator.HospitalDispatchSystem.GetZoneByFunction((1,param.FunctionConfig.Id));
            }

            if (_zone != null)
            {
                _goRequireZone.gameObject.SetActive(true);
                RefreshZoneInfoTipView(_zone, param.FunctionConfig);
            }
            else
            {
                // 未找到依赖的诊室(当DT关联诊室Point_tag未做配置时出现该情况）
                _goRequireZone.gameObject.SetActive(false);
                _goHeadsup.SetActive(true);
            }

            // On this path the facility panel is always hidden, since no zone was passed in.
            _goRequireFacilities.gameObject.SetActive(false);
        }
        else
        {
            // With a zone passed, unlocked zones show facility state and attributes; locked ones
            // show the zone panel with its name, icon and build button.
            if (_zone.IsUnlocked())
            {
                _goRequireZone.gameObject.SetActive(false);

                _serviceNode = _zone.GetServiceNodeByFunctionType(param.FunctionConfig.Id);
                // Without a service node for this function, the refresh stops here after the zone
                // panel is hidden; the facility and attribute panels are left as they were.
                if (_serviceNode == null)
                {
                    return;
                }

                // The facility panel shows only when the zone lists this function type, but slot
                // data is still filled.
                bool isActive = _zone.FunctionTypes.Contains(param.FunctionConfig.Id);
                _goRequireFacilities.gameObject.SetActive(isActive);
                SetFacilityStateList(_zone, param.FunctionConfig.Id);
                _goAttribute.gameObject.SetActive(true);
                SetupAttribute();
            }
            else
            {
                _goRequireFacilities.gameObject.SetActive(false);
                _goRequireZone.gameObject.SetActive(true);
                RefreshZoneInfoTipView(_zone, param.FunctionConfig);
            }
        }
    }

    //更新zone信息
    private void RefreshZoneInfoTipView(Zone zone, ZoneFunctionTypeConfig functionConfig)
    {
        SetZoneNameAndIcon(zone);

        // Zones that are unlocked, building or not unlockable get a Go To button, shown only while
        // the function type is not active in the dispatch system. A locked zone that can be
        // unlocked gets Build Now, and the click then branches on ZoneState.
        if (zone.IsUnlocked() || zone.IsInBuilding() || !zone.CanUnlock())
        {
            bool isActive = GameSystemLocator.HospitalDispatchSystem.IsZoneFunctionTypeActive(functionConfig.Id);
            _btnBuildZone.gameObject.SetActive(!isActive);
            // Returns with the button hidden, so the label is not set.
            if (isActive) return;
            _textOPType.text = "Go To";
        }
        else
        {
            _btnBuildZone.gameObject.SetActive(true);
            _textOPType.text = "Build Now";
        }
    }

    private void SetFunctionInfo(ZoneFunctionTypeConfig functionConfig)
    {
        _imgIcon.SetSprite(functionConfig.Icon);
        _textName.text = functionConfig.Name.Localize();
        _textDesc.text = functionConfig.Desc.Localize();
    }

    /// <summary>
    /// Looks up each PatientUnlockList entry's ID in IllnessTable for the current map and compares
    /// the result with == to the given config; the first match returns true, and no match returns
    /// false.
    /// </summary>
    private bool ISIllnessInCurMap(IllnessConfig illnessConfig)
    {
        var mapid = GameSystemLocator.PlayerSystem.CurMapID;
        var mapconfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(mapid);
        var PatientUnlockList = mapconfig.PatientUnlockList;
        foreach (var patientUnlockInfo in PatientUnlockList)
        {
            if (GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessTable.Get(patientUnlockInfo.ID) == illnessConfig)
            {
                return true;
            }
        }

        return false;
    }

    // 疾病信息设置
    private void SetIllnessList(ZoneFunctionTypeConfig functionTypeConfig)
    {
        int x_index = 0; // 统一设置
        // A first entry of -1 shows the m_textAllIllness label instead of icons; x_index then
        // stays 0 and the loop below hides all six buttons.
        if (functionTypeConfig.CureIllnessList[0] != -1)
        {
            _textAllIllness.gameObject.SetActive(false);

            for (int i = 0; i < functionTypeConfig.CureIllnessList.Count && i < 6; i++)
            {
                var illnessConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.IllnessTable.Get(functionTypeConfig.CureIllnessList[i]);
                // Illnesses not on the current map are skipped without leaving a gap: for entries
                // a, b, c with b absent, a goes to button 0, c to button 1, and buttons 2 to 5 are
                // hidden.
                if (ISIllnessInCurMap(illnessConfig))
                {
                    _btnIllnessIcons[x_index].gameObject.SetActive(true);
                    _btnIllnessIcons[x_index].image.SetSprite(illnessConfig.Icon);
                    // The lambda captures this iteration's illnessConfig, so each button passes
                    // its own config.
                    _btnIllnessIcons[x_index].onClick
                        .AddListener(() => { OnClick_btnIllnessIconBtn(illnessConfig); });
                    x_index++;
                }
            }
        }
        else
        {
            _textAllIllness.gameObject.SetActive(true);
        }

        for (int i = x_index; i < 6; i++)
        {
            _btnIllnessIcons[i].gameObject.SetActive(false);
        }
    }

    private void SetupAttribute()
    {
        // DT nodes show both attribute rows and cleaner nodes only the first. Other node types
        // leave the second row as it was, and only DT nodes get values written.
        if (_serviceNode is DTNode)
        {
            _attributeGo2.SetActive(true);
        }
        else if (_serviceNode is CleanerNode)
        {
            _attributeGo2.SetActive(false);
        }

        if (_serviceNode is DTNode dtNode)
        {
            // Total time is divided by 1000 and shown with one decimal, e.g. 12500 gives 12.5s;
            // the second row shows total money.
            var time = dtNode.GetTotalTime() / 1000f;
            _textattribute1.text = $"{time:F1}s";
            _textattribute2.text = $"{dtNode.GetTotalMoney()}";
        }
    }

    //  设置设施状态资源
    private void SetFacilityStateList(Zone zone, ZoneFunctionType zoneFunctionType)
    {
        //先找到功能对应的设施
        _facilityMetaNodes = _serviceNode.GetFacilityMetaNodes();
        // index is shared by both loops: the first fills a slot per meta node, and the second
        // hides the remaining slots up to three.
        int index = 0;
        bool isShowBtn = false;
        for (; index < _facilityMetaNodes.Count; index++)
        {
            var facility = zone.GetFacilityByID(_facilityMetaNodes[index]._facilityInstanceID);
            // A meta node whose facility is not in the zone leaves its slot untouched.
            if (facility != null)
            {
                _facilityIconItems[index].Icon.gameObject.SetActive(true);
                _facilityIconItems[index].Icon.SetSprite(facility.FacilityBaseInfoConfig.Icon);
                bool isBuilt = facility.HasBuilt();

                // Unbuilt facilities are grey with a warning mark. For two nodes, the first built
                // and the second not, slot 0 is in colour, slot 1 is grey with a warning, slot 2
                // is hidden and the build button is shown.
                _facilityIconItems[index].Icon.ToggleGrayscale(!isBuilt);
                _facilityIconItems[index].Warning.gameObject.SetActive(!isBuilt);

                if (!isBuilt)
                {
                    isShowBtn = true;
                }
            }
        }

        for (; index < 3; index++)
        {
            _facilityIconItems[index].Icon.gameObject.SetActive(false);
        }

        // The build button is shown only while some facility is unbuilt.
        if (!isShowBtn)
        {
            _btnBuildFacility.gameObject.SetActive(false);
        }
        else
        {
            _btnBuildFacility.gameObject.SetActive(true);
        }
    }

    private void SetZoneNameAndIcon(Zone zone)
    {
        // The zone panel shows the localized zone type name and its icon.
        _textZoneName.text = zone.ZoneBaseInfo.TypeName.Localize();
        _imgZoneIcon.SetSprite(zone.ZoneBaseInfo.Icon);
    }
}
