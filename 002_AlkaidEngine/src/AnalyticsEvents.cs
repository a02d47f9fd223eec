/// <summary>
/// Plain field-only structs, one per analytics event kind, named in snake_case and holding no
/// logic, so whatever sends them reads the public fields directly; every field is an int except
/// stage.end_time.
/// </summary>
public struct circle_event_refuse
{
    public int circle_event_type;
    public int stageID;
    public int neighborhood_level;
}

public struct cost_coins
{
    public int type;
    public int method;
    public int level;
    public int number;
}

public struct facility_upgrade
{
    public int stageID;
    public int neighborhood_level;
    public int zone_instance_id;
    public int facility_instance_id;
    public int facility_base_id;
    public int currency;
    public int number;
}

public struct get_coins
{
    public int type;
    public int method;
    public int number;
}

public struct stage
{
    public int stage_ID;
    /// <summary>
    /// This field is a long, unlike every other field here, so an end time past the int range still
    /// fits.
    /// </summary>
    public long end_time;
}

public struct zone_function_complete
{
    public int stageID;
    public int neighborhood_level;
    public int zone_base_id;
    public int zone_instance_id;
    public int zone_function_type;
    public int currency;
    public int number;
}
