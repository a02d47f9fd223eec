/*
 * Gameplay helpers for an item shortfall and for the current map's currency multiplier.
 */
using AlkaidEngine;
using GameConfig;

public static class GameSystemUtils
{
    public static void OnNotEnoughItem(int itemID, int cost)
    {
        // None means no feature prompt applies.
        GameplayFeatureType type = GameplayFeatureType.None;
        if (itemID == (int)ItemID.Gold || itemID == (int)ItemID.Diamond) type = GameplayFeatureType.UnlockShop;
        else if (itemID == (int)ItemID.Soda) type = GameplayFeatureType.Soda;

        // Gold and diamond map to the shop feature and soda to its own; when that feature is
        // unlocked the shortfall view opens with the cost and item, otherwise, or for any other
        // item, only a not-enough notification is shown.
        if (type != 0 && GameSystemLocator.GameplayFeatureUnlockSystem.IsUnlock(type))
        {
            ModuleLocator.UI.ShowUI<ItemShortfallView>(cost, itemID);
            return;
        }
        GameSystemLocator.PopupNotificationSystem.NotifyNotEnoughItem(itemID);
    }

    public static float CurrencyMultiplier
    {
        get
        {
            return GameSystemLocator.PlayerSystem.MapConfig.CurrencyMultiple;
        }
    }
}
