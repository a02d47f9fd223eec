/*
 * Parameter objects passed to ItemTipsView. Each subclass constructor fixes From to its own
 * source, and the view switches on the subclass type to choose what to show.
 */
using AlkaidEngine;
using GameConfig;
using GameBase;
public class ItemTipsParams
{
    public ItemFrom From;
    public int ItemID;
    public int Count;
}

public class FromFacilityUpgradeViewParams : ItemTipsParams
{
    public ZoneFunctionType FunctionType;
    public int UnlockLevel;
    public bool Locked;
    public string ZoneName;

    public FromFacilityUpgradeViewParams(int itemID, int count, ZoneFunctionType functionType, int unlockLevel, bool locked, string zoneName)
    {
        From = ItemFrom.FromFacilityUpgradeView;
        ItemID = itemID;
        Count = count;
        FunctionType = functionType;
        UnlockLevel = unlockLevel;
        Locked = locked;
        ZoneName = zoneName;
    }
}

public class FromHospitalLevelUPViewParams : ItemTipsParams
{
    /// <summary>
    /// Null for a plain item tip; ItemTipsView shows the count only in that case and hides it
    /// otherwise.
    /// </summary>
    public LevelupUnlockInfo LevelupUnlockInfo;

    public FromHospitalLevelUPViewParams(int itemID, int count, LevelupUnlockInfo levelupUnlockInfo = null)
    {
        From = ItemFrom.FromHospitalLevelUPView;
        ItemID = itemID;
        Count = count;
        LevelupUnlockInfo = levelupUnlockInfo;
    }
}
