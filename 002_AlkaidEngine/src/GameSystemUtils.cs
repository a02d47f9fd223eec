using AlkaidEngine;
using GameConfig;

public static class GameSystemUtils
{
    public static void OnNotEnoughItem(int itemID, int cost)
    {
        // 0 means no feature prompt applies.
        GameplayFeatureType type = (GameplayFeatureType)0;
        if (itemID == 1 || itemID == 2) type = GameplayFeatureType.UnlockShop;
        else if (itemID == 7) type = GameplayFeatureType.Soda;

        // The shortfall view is shown only when the item maps to a feature that is already
        // unlocked; otherwise the generic not-enough notification is used.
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
