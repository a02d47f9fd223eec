/*
 * A popup that shows an item tip or an unlock tip from an ItemTipsParams in UserDatas[0].
 * OnRefresh first looks up an ItemConfig by the params' ItemID and fills the name, description and
 * icon from it. If no config is found, a hospital unlock's zone or facility config fills them
 * instead. The count and unlock-condition texts are then shown or hidden by the params subclass
 * and its fields.
 */
using UnityEngine.UI;
using AlkaidEngine;
using UnityEngine.Events;
using TMPro;
using GameBase;
using GameConfig;

[View(UILayer.Popup, "UP_ItemTipsView")]
public class ItemTipsView : UIView
{
    private Image _imgIcon;
    private TextMeshProUGUI _textItemName;
    private TextMeshProUGUI _textItemDesc;
    private TextMeshProUGUI _textCount;
    private Button _btnClose;
    private TextMeshProUGUI _textUnlockCondition;

    public override void BindScriptComponent()
    {
        _imgIcon = FindChildComponent<Image>("m_imgIcon");
        _textItemName = FindChildComponent<TextMeshProUGUI>("m_textItemName");
        _textItemDesc = FindChildComponent<TextMeshProUGUI>("m_textItemDesc");
        _textCount = FindChildComponent<TextMeshProUGUI>("m_textCount");
        _textUnlockCondition = FindChildComponent<TextMeshProUGUI>("m_textUnlockCondition");
        _btnClose = FindChildComponent<Button>("m_btnClose");

        _btnClose.onClick.AddListener(OnCloseBtnClick);
    }

    public override void OnRefresh()
    {
        // Only the first user data entry is read; it must be an ItemTipsParams, or the cast
        // throws.
        var tipsParam = (ItemTipsParams)UserDatas[0];

        var itemConfig = GetItemConfigByOpenFrom(tipsParam);
        if(itemConfig != null) {
            SetItemContent(itemConfig);
        } else {
            SetItemContentByParam(tipsParam);
        }
        
        // Runs after either content path, so count and condition visibility are set on every
        // refresh for both param subclasses.
        SetAditionalContentByParam(tipsParam);
    }

    public void OnCloseBtnClick()
    {
        Close();
    }


    private ItemConfig GetItemConfigByOpenFrom(ItemTipsParams from)
    {
        // Param types other than the two subclasses keep this default of 1, so they look up item
        // 1.
        int itemID = 1;
        switch (from) {
            case FromFacilityUpgradeViewParams facilityUpgradeViewParams:
                itemID = facilityUpgradeViewParams.ItemID;
                break;
            case FromHospitalLevelUPViewParams hospitalViewParams:
                itemID = hospitalViewParams.ItemID;
                break;
            default:
                break;
        }

        // When GetOrDefault yields null, OnRefresh takes SetItemContentByParam. For example, a
        // hospital unlock tip built with ItemID 0 reaches the unlock branch when the table has no
        // item 0.
        return Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.GetOrDefault(itemID);
    }

    private void SetItemContent(ItemConfig itemConfig)
    {
        _textItemName.SetLocalizeText(itemConfig.Name);
        _textItemDesc.SetLocalizeText(itemConfig.Desc);
        _imgIcon.SetSprite(itemConfig.Icon);
    }

    private void SetItemContentByParam(ItemTipsParams from)
    {
        // Only hospital params are handled here; for any other params the name, description and
        // icon keep what they last showed.
        if(from is  FromHospitalLevelUPViewParams hospitalViewParams) {
            var unlock = hospitalViewParams.LevelupUnlockInfo;
            switch (unlock.UnlockType) {
                case LevelupUnlockType.Zone:
                    {
                        var zoneInstConfig = Singleton<ConfigProvider>.Instance.Tables.ZoneInstConfigTable.Get(unlock.TargetID);
                        var zoneBaseInfoConfig = Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.Get(zoneInstConfig.BaseID);
                        _imgIcon.SetSprite(zoneBaseInfoConfig.Icon);
                        _textItemName.text = zoneInstConfig.Name.Localize();
                        _textItemDesc.text = zoneBaseInfoConfig.Desc.Localize();
                        break;
                    }
                case LevelupUnlockType.Facility:
                    {
                        var facilityInstConfig = Singleton<ConfigProvider>.Instance.Tables.FacilityInstConfigTable.Get(unlock.TargetID);
                        // Like DynamicItemWidget, the facility base info uses a second key of 1,
                        // so the tip matches the widget's icon and name.
                        var facilityBaseInfoConfig = Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable.Get(facilityInstConfig.FacilityBaseID, 1);
                        _imgIcon.SetSprite(facilityBaseInfoConfig.Icon);
                        _textItemName.text = facilityBaseInfoConfig.Name.Localize();
                        _textItemDesc.text = facilityBaseInfoConfig.Desc.Localize();
                        break;
                    }
            }
        }
    }

    private void SetAditionalContentByParam(ItemTipsParams from)
    {
        switch (from) {
            case FromFacilityUpgradeViewParams facilityUpgradeViewParams:
                {
                    if(facilityUpgradeViewParams.FunctionType == ZoneFunctionType.Consumable) {
                        _textCount.text = facilityUpgradeViewParams.Count.ToString();
                        _textCount.enabled = true;

                    } else {
                        // Texts are disabled here and enabled again when a later refresh shows them.
                        _textCount.enabled = false;
                    }

                    if (facilityUpgradeViewParams.Locked) {
                        // Shows the next rank: an UnlockLevel of 2 reads "rank 3 to unlock".
                        _textUnlockCondition.text = $"{facilityUpgradeViewParams.ZoneName} rank {facilityUpgradeViewParams.UnlockLevel + 1} to unlock";
                        _textUnlockCondition.enabled = true;
                    } else {
                        _textUnlockCondition.enabled = false;
                    }
                    break;
                }

            case FromHospitalLevelUPViewParams hospitalViewParams:
                {
                    // Hospital tips never show an unlock condition, and the count appears only for
                    // plain items because unlock entries have no count.
                    _textUnlockCondition.enabled = false;
                    if(hospitalViewParams.LevelupUnlockInfo == null) {
                        _textCount.text = hospitalViewParams.Count.ToString();
                        _textCount.enabled = true;
                    } else {
                        _textCount.enabled = false;
                    }
                    break;
                }
            default:
                break;
        }
    }
}
