/*
 * Shows a popup for a zone's new level and what that level grants: either a function unlock or a
 * reputation reward. BindScriptComponent finds the child texts and button, wires the tap handler,
 * and takes an ItemWidget from the MemoryPool bound to the P_ItemWidget child. OnRefresh reads the
 * Zone passed as UserData and fills that widget from the zone level config. Tapping continue asks
 * the player system to level up, then closes the view, and OnDestroy returns the pooled widget.
 */
using AlkaidEngine;
using DG.Tweening;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_ZoneUpgradeView", false, 10)]
public class ZoneUpgradeView : UIView
{
    private TextMeshProUGUI _textTapToContine;
    private TextMeshProUGUI _textRewardType;
    private TextMeshProUGUI _textZoneRank;
    private Button _btnTapToContinue;
    private ItemWidget _itemWidget;

    public override void BindScriptComponent()
    {
        _textTapToContine = FindChildComponent<TextMeshProUGUI>("m_textTapToContine");
        _textRewardType = FindChildComponent<TextMeshProUGUI>("m_textRewardType");
        _textZoneRank = FindChildComponent<TextMeshProUGUI>("m_textZoneRank");
        _btnTapToContinue = FindChildComponent<Button>("m_btnTapToContinue");

        _btnTapToContinue.onClick.AddListener(OnClickTapToContinueBtn);

        // The pooled widget is returned in OnDestroy, so each bind must be paired with one
        // destroy.
        _itemWidget = MemoryPool.Acquire<ItemWidget>();
        _itemWidget.BindScriptComponent(FindChildComponent<RectTransform>("P_ItemWidget"));
    }

    public override void OnRefresh()
    {
        // UserData must be a Zone; any other type makes this cast throw.
        Zone currentZone = (Zone)UserData;
        var level = currentZone.Level;
        _textZoneRank.text = $"{level}";
        // Rows are keyed by zone base id and level minus one, so a zone at level 3 reads row 2.
        var levelConfig =
            GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneLevelConfigTable.Get(currentZone.ZoneBaseInfo.Id,
                level - 1);
        // A level either unlocks a function or pays a reward; None marks a reward-only level.
        if (levelConfig.UnlockFunction != ZoneFunctionType.None)
        {
            _textRewardType.text = "Unlock";
            var function = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable
                .Get(levelConfig.UnlockFunction);
            // Each branch sets every toggle it uses, because the same widget keeps its state
            // between refreshes.
            _itemWidget.Background.enabled = false;
            _itemWidget.ItemName.enabled = true;
            _itemWidget.ItemName.text = function.Name.Localize();
            _itemWidget.Icon.SetSprite(function.Icon);
            _itemWidget.Count.enabled = false;
        }
        else
        {
            // The reward icon always comes from the reputation item, while the count comes from
            // the level row.
            var itemConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ItemConfigTable.Get((int)ItemID.Reputation);
            _textRewardType.text = "Reward";
            _itemWidget.Count.enabled = true;
            _itemWidget.Count.text = $"{levelConfig.Reputation}";
            _itemWidget.ItemName.enabled = false;
            _itemWidget.Background.enabled = true;
            _itemWidget.Icon.SetSprite(itemConfig.Icon);
        }
    }

    private void OnClickTapToContinueBtn()
    {
        // The level-up request runs before Close, once per tap.
        GameSystemLocator.PlayerSystem.TryToLevelUpHospital();
        Close();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        MemoryPool.Release(_itemWidget);
    }
}
