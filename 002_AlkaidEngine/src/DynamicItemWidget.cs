/*
 * Shows either an item (icon, name, count) or a level-up unlock (zone or facility icon and name)
 * in a pooled ItemWidget, and opens ItemTipsView when it is clicked. BindScriptComponent takes the
 * ItemWidget from MemoryPool and OnDestroy returns it, so the Update methods must run after
 * binding. A click opens tips only when the source is FromHospitalLevelUPView, and it picks item
 * tips or unlock tips by whether _itemConfig is set.
 */
using AlkaidEngine;
using UnityEngine.UI;
using GameConfig;
using GameBase;

public class DynamicItemWidget : UIWidget
{
    private ItemWidget _itemWidget;
    private ItemConfig _itemConfig;
    private int _count;
    private ItemFrom _itemFrom;
    /// <summary>
    /// Holds the LevelupUnlockInfo passed to UpdateByUnlockInfo; OnBtnClick casts it back to build
    /// the unlock tips.
    /// </summary>
    private System.Object _cacheData;

    public override void BindScriptComponent()
    {
        _itemWidget = MemoryPool.Acquire<ItemWidget>();
        _itemWidget.BindScriptComponent(rectTransform);
        _itemWidget.OnClickEvent += OnBtnClick;
    }

    public void UpdateByItemConfig(ItemConfig itemConfig, int count, ItemFrom itemFrom)
    {
        _itemConfig = itemConfig;
        _count = count;
        _itemFrom = itemFrom;

        // The background is hidden only on the item path; the unlock path leaves it as it was.
        _itemWidget.Background.enabled = false;
        _itemWidget.ItemName.text = itemConfig.Name.Localize();
        _itemWidget.Icon.SetSprite(itemConfig.Icon);
        _itemWidget.Count.text = count.ToString();
    }

    public void UpdateByUnlockInfo(LevelupUnlockInfo unlockInfo, ItemFrom itemFrom)
    {
        _itemFrom = itemFrom;
        _cacheData = unlockInfo;

        switch (unlockInfo.UnlockType) {
            case LevelupUnlockType.Zone:
                {
                    var zoneInstConfig = Singleton<ConfigProvider>.Instance.Tables.ZoneInstConfigTable.Get(unlockInfo.TargetID);
                    var zoneBaseInfoConfig = Singleton<ConfigProvider>.Instance.Tables.ZoneBaseInfoConfigTable.Get(zoneInstConfig.BaseID);
                    _itemWidget.Icon.SetSprite(zoneBaseInfoConfig.Icon);
                    _itemWidget.ItemName.text = zoneInstConfig.Name.Localize();
                    break;
                }
            case LevelupUnlockType.Facility:
                {
                    var facilityInstConfig = Singleton<ConfigProvider>.Instance.Tables.FacilityInstConfigTable.Get(unlockInfo.TargetID);
                    // Facility base info is read with a second key fixed at 1, and its name is
                    // shown, while the zone branch shows the instance name instead.
                    var facilityBaseInfoConfig = Singleton<ConfigProvider>.Instance.Tables.FacilityBaseInfoTable.Get(facilityInstConfig.FacilityBaseID, 1);
                    _itemWidget.Icon.SetSprite(facilityBaseInfoConfig.Icon);
                    _itemWidget.ItemName.text = facilityBaseInfoConfig.Name.Localize();
                    break;
                }
        }


        // Unlock entries carry no count, so the count text is hidden; for unlock types other than
        // Zone and Facility this is the only change to the display.
        _itemWidget.Count.enabled = false;
    }

    private void OnBtnClick()
    {
        if (_itemFrom == ItemFrom.FromHospitalLevelUPView) {
            if (_itemConfig != null) {
                FromHospitalLevelUPViewParams tipsParam = new FromHospitalLevelUPViewParams(_itemConfig.Id, _count);
                ModuleLocator.UI.ShowUI<ItemTipsView>(tipsParam);
            } else {
                // ItemID and count are 0 here, and ItemTipsView falls back to the unlock info when
                // item 0 has no ItemConfig.
                FromHospitalLevelUPViewParams tipsParam = new FromHospitalLevelUPViewParams(0, 0, (LevelupUnlockInfo)_cacheData);
                ModuleLocator.UI.ShowUI<ItemTipsView>(tipsParam);
            }
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        MemoryPool.Release(_itemWidget);
    }
}
