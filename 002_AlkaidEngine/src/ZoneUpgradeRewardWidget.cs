/*
 * Drives one reusable row in a zone upgrade list, showing a zone function's icon, name and a
 * warning marker. BindScriptComponent binds to an existing row transform. UpdateWidget then either
 * hides the row beyond the current map's upgrade limit or fills it for a function type and rank.
 * The review button opens FunctionTipsView for the stored zone and config, and Clear resets the
 * cached active state for reuse.
 */
using AlkaidEngine;
using AlkaidEngine.Utility;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 区域升级图标类
/// </summary>
public class ZoneUpgradeRewardWidget : IMemory
{
    private Transform _rectTransform;
    public Image Icon;
    public TextMeshProUGUI Name;
    public Button ReviewBtn;
    private Image _Warning;
    public Image _imgSeparation;
    private ZoneFunctionType _functionType;
    private Zone _zone;
    private ZoneFunctionTypeConfig _functionConfig;
    private int _unlockRank;
    private bool _activeState = true;


    public void BindScriptComponent(Transform rectTransform)
    {
        _rectTransform = rectTransform;
        Icon = rectTransform.Find("Icon").GetComponent<Image>();
        Name = rectTransform.Find("Name").GetComponent<TextMeshProUGUI>();
        ReviewBtn = rectTransform.Find("ReviewBtn").GetComponent<Button>();
        _Warning = rectTransform.Find("Warning").GetComponent<Image>();
        _imgSeparation = rectTransform.Find("imgSeparation").GetComponent<Image>();
        ReviewBtn.onClick.AddListener(OnReviewBtnClick);
    }

    public void HideWidget()
    {
        _rectTransform.gameObject.SetActive(false, ref _activeState);
    }

    public void UpdateWidget(Zone zone, ZoneFunctionType functionType, int unlockRank = 0, int count = 0)
    {
        var curMapID = GameSystemLocator.PlayerSystem.CurMapID;
        var curMapConfig = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(curMapID);
        // Example: with ZoneUpgradeLimit 3, rank 3 needs 4 and is hidden, while rank 2 needs 3 and
        // is shown.
        if (curMapConfig.ZoneUpgradeLimit < unlockRank + 1)
        {
            _rectTransform.gameObject.SetActive(false, ref _activeState);
            return;
        }
        _rectTransform.gameObject.SetActive(true, ref _activeState);
        _unlockRank = unlockRank;
        _functionType = functionType;
        // For None, the rank and type are stored but the icon, name and warning keep their
        // previous content. OnReviewBtnClick ignores a None row.
        if (functionType == ZoneFunctionType.None) return;
        _zone = zone;
        var functionConfig = Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(functionType);
        _functionConfig = functionConfig;
        Icon.SetSprite(functionConfig.Icon);

        SetZoneName(functionConfig, _unlockRank);

        // A function the zone does not have gets no warning.
        if (!zone.FunctionTypes.Contains(functionType))
        {
            _Warning.gameObject.SetActive(false);
            return;
        }
        var serviceNode = _zone.GetServiceNodeByFunctionType(functionType);
        if (serviceNode == null)
        {
            return;
        }
        // The warning turns on as soon as one existing facility is not build-locked. Locked
        // facilities turn it off and the loop goes on. If no facility is found, the warning keeps
        // its previous state, as it also does when the service node is null.
        if (!serviceNode.AllFacilitiesBuilt())
        {
            var metaNodes = serviceNode.GetFacilityMetaNodes();
            foreach (var t in metaNodes)
            {
                var facility = zone.GetFacilityByID(t._facilityInstanceID);
                if (facility != null)
                {
                    if (!facility.IsBuildLocked())
                    {
                        _Warning.gameObject.SetActive(true);
                        return;
                    }

                    _Warning.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            _Warning.gameObject.SetActive(false);
        }
    }

    public void OnReviewBtnClick()
    {
        if (_functionType != ZoneFunctionType.None)
        {
            var parameter = new FunctionTipsParams(_zone, _functionConfig);
            ModuleLocator.UI.ShowUI<FunctionTipsView>(parameter);
        }
    }

    public void SetZoneName(ZoneFunctionTypeConfig functionConfig, int unlockRank)
    {
        // Example: a level 2 zone at rank 2 shows Lv.3 unLock with the icon name suffixed _02,
        // while a level 3 zone shows the localized name and plain icon. This reads _zone, so
        // UpdateWidget sets it before calling.
        if (_zone.Level <= unlockRank)
        {
            Name.text = $"Lv.{unlockRank + 1} unLock";
            Icon.SetSprite(functionConfig.Icon + "_02");
        }
        else
        {
            Name.text = functionConfig.Name.Localize();
            Icon.SetSprite(functionConfig.Icon);
        }
    }

    public void Clear()
    {
        _activeState = true;
    }
}
