using GameConfig;

public static class StaffFactory
{
    /// <summary>
    /// PropertyMan staff nodes get the Cleaner subclass; every other type is a plain Staff.
    /// </summary>
    public static Staff CreateStaff(Zone zone, StaffMetaNode staffNode)
    {
        if (staffNode.StaffType == StaffType.PropertyMan)
        {
            return new Cleaner(zone, staffNode);
        }

        return new Staff(zone, staffNode);
    }
}
