/*
 * Plain data classes for BI analytics events, each holding only public fields with no methods or
 * constructors, so a caller fills one and passes it on. Where such an object is serialized by
 * member name, as Newtonsoft.Json does with public fields, each field name becomes its key, so a
 * rename changes the report. Most gameplay events carry stageID and neighborhood_level as context,
 * while the ribbon and shop events at the end carry hospital_level instead.
 */
using Harerush.SDK;

/// <summary>
/// 精简的数数BI打点数据类型
/// </summary>
public class ad_buttonshow
{
    public string ad_name;
}

public class ad_buttonclick
{
    public string ad_name;
}

/// <summary>
/// ecpm is a string here but a float in ad_end; the two events differ in type for the same key.
/// </summary>
public class ad_start
{
    public string ad_name;
    public string ecpm;
}

public class ad_end
{
    public string ad_name;
    public bool view_complete;
    /// <summary>
    /// This ecpm is a float, so a value taken from the string ecpm of ad_start needs a parse first;
    /// C# has no implicit string-to-float conversion.
    /// </summary>
    public float ecpm;
    /// <summary>
    /// ad_duration is a whole number, and nothing in this class fixes its unit, so whoever fills it
    /// decides.
    /// </summary>
    public int ad_duration;
}

public class guide_begin
{
    public int guide_id;
}

public class complete_guide
{
    public int guide_id;
    /// <summary>
    /// guide_duration is a long, so a span counted in milliseconds fits here, where an int would
    /// overflow past 2,147,483,647 ms, about 24.8 days.
    /// </summary>
    public long guide_duration;
}

public class neighborhood_level_up
{
    public int stage_ID;
    public int neighborhood_level;
    /// <summary>
    /// Timestamp field; its unit is not fixed here and must match what the reporting code writes.
    /// </summary>
    public long end_time;
}
public class hospital_level_up
{
    public int stage_ID;
    public int neighborhood_level;
    public int hospital_level;
}

public class mission_complete
{
    /// <summary>
    /// ID is the only capitalized key in this class, next to the lower-case stage_ID and reward
    /// fields.
    /// </summary>
    public int ID;
    public int stage_ID;
    public int neighborhood_level;
    public int reward_id;
    public int reward_num;
}

/// <summary>
/// Build events use stageID while several level-up events use stage_ID; the key spelling differs
/// per event.
/// </summary>
public class zone_build
{
    public int stageID;
    public int neighborhood_level;
    public int zone_base_id;
    public int zone_instance_id;
    /// <summary>
    /// currency and number come as a pair in the build, speed-up, hire, train and claim events: a
    /// currency id and how much of it.
    /// </summary>
    public int currency;
    public int number;
}

public class zone_upgrade
{
    public int stageID;
    public int neighborhood_level;
    public int zone_base_id;
    public int zone_instance_id;
}

public class zone_build_speed_up
{
    public int stageID;
    public int neighborhood_level;
    public int zone_base_id;
    public int zone_instance_id;
    public int currency;
    public int number;
}

public class facility_build
{
    public int stageID;
    public int neighborhood_level;
    public int zone_instance_id;
    public int facility_instance_id;
    public int facility_base_id;
    public int currency;
    public int number;
}

/// <summary>
/// The empolyee spelling is part of the event and field names and must stay as is to keep matching
/// earlier data.
/// </summary>
public class empolyee_hire
{
    public int stageID;
    public int neighborhood_level;
    public int zone_base_id;
    public int zone_instance_id;
    public int employee_type;
    public int employee_ID;
    public int employee_quality;
    public int currency;
    public int number;
}
public class empolyee_train
{
    public int stageID;
    public int neighborhood_level;
    public int zone_base_id;
    public int zone_instance_id;
    public int employee_ID;
    public int employee_level;
    public int currency;
    public int number;
}

public class employee_upgrade
{
    public int stageID;
    public int neighborhood_level;
    public int zone_base_id;
    public int zone_instance_id;
    public int employee_ID;
    public int employee_level;
    public int currency;
    public int number;
}

public class use_soda
{
    public int stageID;
    public int neighborhood_level;
    public int zone_base_id;
    public int zone_instance_id;
}

public class cure_patient
{
    public int stageID;
    public int neighborhood_level;
    public int zone_base_id;
    public int zone_instance_id;
    public int illness_id;
}
public class add_mechanism_active
{
    public int stageID;
    public int neighborhood_level;
    public int zone_base_id;
    public int zone_instance_id;
    public int mechanism_type;
}
public class offline_reward_claim
{
    /// <summary>
    /// For this event the currency id comes from BIOfflineRewardType: offline dollars are 1,
    /// Reseach is 2.
    /// </summary>
    public int stageID;
    public int neighborhood_level;
    public int currency;
    public int number;
}

public class circle_event_claim
{
    public int circle_event_type;
    public int stageID;
    public int neighborhood_level;
    /// <summary>
    /// Here the keys are spelled empolyee_type and empolyee_quality, while empolyee_hire uses
    /// employee_type and employee_quality, so the same kind of value goes under different keys per
    /// event.
    /// </summary>
    public int empolyee_type;
    public int empolyee_quality;
}

public class circle_event_popup
{
    public int circle_event_type;
    public int stageID;
    public int neighborhood_level;
}

/// <summary>
/// The diamond_clam name is reported as spelled.
/// </summary>
public class diamond_clam
{
    public int number;
    public bool is_double;
    public int stageID;
    public int neighborhood_level;
}
public class diamond_exchange_money
{
    public int stageID;
    public int neighborhood_level;
}
public class diamond_exchange_soda
{
    public int stageID;
    public int neighborhood_level;
}

public class enter_stage
{
    public int stageID;
    /// <summary>
    /// start_time here and end_time in end_stage are both longs, and both must use the same unit
    /// for their difference to give a stage's length.
    /// </summary>
    public long start_time;
    public bool is_first;
}
public class end_stage
{
    public int stageID;
    public long end_time;
}
public class mission_complete_anim_end
{
    public int stageID;
}

public class role_login
{
    public bool is_first;
}

public class story_begin
{
    public int story_id;
}
public class story_end
{
    public int story_id;
}

public class warning_icon_click
{
    public int warning_type;
    public bool is_first;
    public int stageID;
    public int neighborhood_level;
}

/// <summary>
/// quality_1 to quality_3 hold one value per refreshed employee slot, three slots in all.
/// </summary>
public class refresh_employee_list
{
    public int stageID;
    public int neighborhood_level;
    public int employee_type;
    public bool is_ad;
    public int quality_1;
    public int quality_2;
    public int quality_3;
}

public class research_skill
{
    public int stageID;
    public int neighborhood_level;
    public int skill_id;
}

public class research_skill_speed_up
{
    public int stageID;
    public int neighborhood_level;
    public int skill_id;
    public bool is_ad;
}

public class train_skill
{
    public int stageID;
    public int neighborhood_level;
    public int skill_id;
    public int empolyee_type;
}

public class train_skill_speed_up
{
    public int stageID;
    public int neighborhood_level;
    public int skill_id;
    public int empolyee_type;
    public bool is_ad;
}

public class unlock_stage
{
    public int stageID;
    public int neighborhood_level;
}

public class silver_ui_open_first
{
    public int stageID;
    public int neighborhood_level;
}
public class silver_claim
{
    public int stageID;
    public int neighborhood_level;
    public int hospital_level;
    public int silver_count;
}

public class zone_ribbon_cutting
{
    /// <summary>
    /// From this event on, hospital_level takes the place that neighborhood_level has in most other
    /// events.
    /// </summary>
    public int stageID;
    public int hospital_level;
    public int zone_base_id;
    public int zone_instance_id;
}
/// <summary>
/// The pay price is a string so a formatted store price can be kept as given.
/// </summary>
public class purchase_dollarItem
{
    public int stageID;
    public int hospital_level;
    public int item_id;
    public string item_payprice;
    public int product_count;
}
public class purchase_cashpack
{
    public int stageID;
    public int hospital_level;
    public int item_id;
    /// <summary>
    /// The diamond price is an int count, unlike item_payprice in purchase_dollarItem, which is a
    /// string.
    /// </summary>
    public int item_diamondPrice;
    public int cash_count;
}
public class claim_departmentLevel_reward_first
{
    public int stageID;
    public int hospital_level;
}
