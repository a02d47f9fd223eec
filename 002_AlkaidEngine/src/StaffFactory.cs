using GameConfig;

public static class StaffFactory
{
    /// <summary>
    /// Cleaner staff nodes get the Cleaner subclass; every other type is a plain Staff.
    /// </summary>
    public static Staff CreateStaff(Zone zone, StaffMetaNode staffNode)
    {
        if (staffNode.StaffType == StaffType.Cleaner)
        {
            return new Cleaner(zone, staffNode);
        }

        return new Staff(zone, staffNode);
    }
}
