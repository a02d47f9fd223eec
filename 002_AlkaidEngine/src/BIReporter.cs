/*
 * Turns gameplay moments into analytics events. Each public OnEvent method fills a payload object,
 * serializes it to JSON with Newtonsoft, and passes the event name and JSON through Report to
 * SDKProvider.TrackEvent. Most events keep one static payload instance that is overwritten on
 * every call. The JSON therefore holds the fields set by the latest call, plus any fields that
 * call did not touch. Many payloads read the current map and the neighborhood or hospital level
 * from GameSystemLocator.PlayerSystem at call time, so that system must exist first. Several
 * first-time events use PlayerPrefs integer flags so they fire once per preferences store.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using AlkaidEngine;

/// <summary>
/// 游戏上报BI系统 
/// </summary>
public static class BIReporter
{

    /// <summary>
    /// 游戏启动（冷启动）
    /// </summary>
    public static void OnGameStartup()
    {
        // The gameInstall flag is 0 only until this branch has run once. The three install-style
        // events to the AF, Facebook and Firebase trackers therefore go out once per preferences
        // store, not on every cold start.
        if (PlayerPrefs.GetInt("gameInstall", 0) == 0)
        {
            // The flag is written before the three events are sent, so a later launch never
            // repeats them, whatever the sends do.
            PlayerPrefs.SetInt("gameInstall", 1);
            SDKProvider.Instance.TrackAFEvent("af_app_opened", "");
            SDKProvider.Instance.TrackFacebookEvent("Install", "");
            SDKProvider.Instance.TrackFirebaseEvent("first_open", "");
        }
    }

    /// <summary>
    /// This is the single path for every JSON event in this class. The direct SDK calls in
    /// OnGameStartup and OnEvent_role_login go around it.
    /// </summary>
    private static void Report(string eventName, string eventData)
    {
        SDKProvider.Instance.TrackEvent(eventName, eventData);
    }

    /// <summary>
    /// This cached payload is reused by every ad_buttonclick call. Only ad_name changes between
    /// calls, and it is serialized right away, before the next call can overwrite it.
    /// </summary>
    private static readonly ad_buttonclick s_adButtonclick = new ad_buttonclick();
    public static void OnEvent_ad_buttonclick(string reason)
    {
        s_adButtonclick.ad_name = reason;
        Report("ad_buttonclick", JsonConvert.SerializeObject(s_adButtonclick));
    }

    private static readonly ad_start s_adStart = new ad_start();
    public static void OnEvent_ad_start(string reason)
    {
        s_adStart.ad_name = reason;
        Report("ad_start", JsonConvert.SerializeObject(s_adStart));
    }

    private static readonly ad_end s_adEnd = new ad_end();
    public static void OnEvent_ad_end(string reason, string ecpm, long adStartTime)
    {
        s_adEnd.ad_name = reason;
        // view_complete is set true on every call. This method has no path that reports an
        // unfinished view.
        s_adEnd.view_complete = true;
        // Single.Parse throws on a null or non-numeric ecpm string, and in that case no ad_end
        // event is sent.
        s_adEnd.ecpm = Single.Parse(ecpm);
        // The duration is the millisecond gap from adStartTime to now, cast to int. For example, a
        // start of 1,000,000 and a current time of 1,030,500 give 30500. adStartTime must come
        // from the same millisecond clock.
        s_adEnd.ad_duration = (int)((TimeUtil.GetCurrentTimestampInMilliseconds() - adStartTime));
        Report("ad_end", JsonConvert.SerializeObject(s_adEnd));
    }

    private static readonly guide_begin s_guideBegin = new guide_begin();
    public static void OnEvent_guide_begin(int guideID)
    {
        s_guideBegin.guide_id = guideID;
        Report("guide_begin", JsonConvert.SerializeObject(s_guideBegin));
    }

    private static readonly complete_guide s_completeGuide = new complete_guide();
    public static void OnEvent_complete_guide(int guideID, long duration)
    {
        s_completeGuide.guide_id = guideID;
        s_completeGuide.guide_duration = duration;
        Report("complete_guide", JsonConvert.SerializeObject(s_completeGuide));
    }

    private static readonly neighborhood_level_up s_neighborhoodLevelUp = new neighborhood_level_up();
    public static void OnEvent_neighborhood_level_up()
    {
        // Stage and neighborhood level are read when the call runs. The report shows whatever
        // PlayerSystem holds at that moment, so calling before or after PlayerSystem updates its
        // level changes what is sent.
        s_neighborhoodLevelUp.stage_ID = GameSystemLocator.PlayerSystem.CurMapID;
        s_neighborhoodLevelUp.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        // end_time is a millisecond timestamp, the same unit enter_stage uses for start_time.
        s_neighborhoodLevelUp.end_time = TimeUtil.GetCurrentTimestampInMilliseconds();
        Report("neighborhood_level_up", JsonConvert.SerializeObject(s_neighborhoodLevelUp));
    }

    private static readonly hospital_level_up s_hospitalLevelUp = new hospital_level_up();
    public static void OnEvent_hospital_level_up(int hospitalLevel)
    {
        s_hospitalLevelUp.stage_ID = GameSystemLocator.PlayerSystem.CurMapID;
        s_hospitalLevelUp.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_hospitalLevelUp.hospital_level = hospitalLevel;
        Report("hospital_level_up", JsonConvert.SerializeObject(s_hospitalLevelUp));
    }

    private static readonly mission_complete s_missionComplete = new mission_complete();
    public static void OnEvent_mission_complete(GameConfig.MissionConfig missionConfig)
    {
        s_missionComplete.stage_ID = GameSystemLocator.PlayerSystem.CurMapID;
        s_missionComplete.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        // Only the first reward is reported. Rewards must hold at least one entry, or indexing it
        // throws.
        s_missionComplete.ID = missionConfig.Id;
        s_missionComplete.reward_id = missionConfig.Rewards[0].ItemID;
        s_missionComplete.reward_num = missionConfig.Rewards[0].Count;
        Report("mission_complete", JsonConvert.SerializeObject(s_missionComplete));
        // Mission IDs also update a user property by range: above 90000 the main task, 10001 to
        // 19999 the build task, below 10000 the cure task. For example, 15000 goes to
        // ReportBuildTaskID. IDs of exactly 10000, and IDs from 20000 to 90000, update no
        // property.
        if (missionConfig.Id > 90000)
        {
            // 更新任务ID
            UserPropertiesReporter.ReportMainTaskID(missionConfig.Id);
        }
        else if (10000 < missionConfig.Id && missionConfig.Id < 20000)
        {
            // 更新建造任务ID
            UserPropertiesReporter.ReportBuildTaskID(missionConfig.Id);
        }
        else if (missionConfig.Id < 10000)
        {
            // 更新治疗任务ID
            UserPropertiesReporter.ReportCureTaskID(missionConfig.Id);
        }
    }

    /// <summary>
    /// The caller builds the whole get_coins payload. This method only serializes and sends it, and
    /// adds no PlayerSystem fields.
    /// </summary>
    public static void OnEvent_get_coins(ref get_coins eventData)
    {
        Report("get_coins", JsonConvert.SerializeObject(eventData));
    }

    /// <summary>
    /// Works like OnEvent_get_coins: the caller fills the payload and this method only sends it
    /// under cost_coins.
    /// </summary>
    public static void OnEvent_cost_coins(ref cost_coins eventData)
    {
        Report("cost_coins", JsonConvert.SerializeObject(eventData));
    }

    private static readonly zone_build s_zoneBuild = new zone_build();
    public static void OnEvent_zone_build(Zone zone, int buildCost)
    {
        var playerSystem = GameSystemLocator.PlayerSystem;
        s_zoneBuild.stageID = playerSystem.CurMapID;
        s_zoneBuild.neighborhood_level = playerSystem.NeighborhoodUnlockLevel;
        s_zoneBuild.zone_instance_id = zone.Id;
        s_zoneBuild.zone_base_id = zone.BaseID;
        // Currency is fixed at 1 here. The hire and train events use the same value when the cost
        // item is gold. buildCost goes into number.
        s_zoneBuild.currency = 1;
        s_zoneBuild.number = buildCost;
        Report("zone_build", JsonConvert.SerializeObject(s_zoneBuild));
    }

    private static readonly zone_upgrade s_zoneUpgrade = new zone_upgrade();
    public static void OnEvent_zone_upgrade(Zone zone)
    {
        var playerSystem = GameSystemLocator.PlayerSystem;
        s_zoneUpgrade.stageID = playerSystem.CurMapID;
        s_zoneUpgrade.neighborhood_level = playerSystem.NeighborhoodUnlockLevel;
        s_zoneUpgrade.zone_instance_id = zone.Id;
        // Unlike zone_build and zone_build_speed_up, the base ID comes from
        // zone.ZoneInstConfig.BaseID rather than zone.BaseID.
        s_zoneUpgrade.zone_base_id = zone.ZoneInstConfig.BaseID;
        Report("zone_upgrade", JsonConvert.SerializeObject(s_zoneUpgrade));
    }

    private static readonly zone_build_speed_up s_zoneBuildSpeedUp = new zone_build_speed_up();
    public static void OnEvent_zone_build_speed_up(Zone zone, int currency, int number)
    {
        var playerSystem = GameSystemLocator.PlayerSystem;
        s_zoneBuildSpeedUp.stageID = playerSystem.CurMapID;
        s_zoneBuildSpeedUp.neighborhood_level = playerSystem.NeighborhoodUnlockLevel;
        s_zoneBuildSpeedUp.zone_instance_id = zone.Id;
        s_zoneBuildSpeedUp.zone_base_id = zone.BaseID;
        // Currency and number pass through exactly as the caller gives them, with no gold-to-code
        // mapping like the hire event has.
        s_zoneBuildSpeedUp.currency = currency;
        s_zoneBuildSpeedUp.number = number;
        Report("zone_build_speed_up", JsonConvert.SerializeObject(s_zoneBuildSpeedUp));
    }

    private static readonly facility_build s_facilityBuild = new facility_build();
    public static void OnEvent_facility_build(Facility facility, int currency, int nums)
    {
        s_facilityBuild.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_facilityBuild.zone_instance_id = facility.Zone.Id;
        s_facilityBuild.facility_base_id = facility.FacilityBaseInfoConfig.Id;
        s_facilityBuild.facility_instance_id = facility.Id;
        s_facilityBuild.currency = currency;
        s_facilityBuild.number = nums;
        Report("facility_build", JsonConvert.SerializeObject(s_facilityBuild));
    }

    /// <summary>
    /// Shares the s_facilityBuild payload and field set with OnEvent_facility_build. Only the event
    /// name sent differs.
    /// </summary>
    public static void OnEvent_facility_upgrade(Facility facility, int currency, int nums)
    {
        s_facilityBuild.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_facilityBuild.zone_instance_id = facility.Zone.Id;
        s_facilityBuild.facility_base_id = facility.FacilityBaseInfoConfig.Id;
        s_facilityBuild.facility_instance_id = facility.Id;
        s_facilityBuild.currency = currency;
        s_facilityBuild.number = nums;
        Report("facility_upgrade", JsonConvert.SerializeObject(s_facilityBuild));
    }

    private static readonly empolyee_hire s_empolyeeHire = new empolyee_hire();
    public static void OnEvent_empolyee_hire(Staff staff, GameConfig.RecruitmentCostInfo costInfo)
    {
        s_empolyeeHire.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_empolyeeHire.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_empolyeeHire.employee_ID = staff.TrainingID;
        s_empolyeeHire.employee_type = (int)staff.StaffType;
        s_empolyeeHire.number = costInfo.Cost;
        // Both zone fields come from staff.Owner, so the staff member must belong to a zone when
        // this is called.
        s_empolyeeHire.zone_base_id = staff.Owner.BaseID;
        s_empolyeeHire.zone_instance_id = staff.Owner.Id;
        // The currency code is 1 when the recruitment cost item is gold and 2 for any other item.
        // For example, a cost item other than ItemID.Gold reports 2.
        s_empolyeeHire.currency = costInfo.ItemID == (int)ItemID.Gold ? 1 : 2;
        s_empolyeeHire.employee_quality = (int)staff.Rank;
        Report("empolyee_hire", JsonConvert.SerializeObject(s_empolyeeHire));
    }

    private static readonly refresh_employee_list s_refreshEmployeeList = new refresh_employee_list();
    public static void OnEvent_refresh_employee_list(GameConfig.StaffType staffType, bool isAd, CandidatesList staffList)
    {
        s_refreshEmployeeList.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_refreshEmployeeList.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_refreshEmployeeList.is_ad = isAd;
        s_refreshEmployeeList.employee_type = (int)staffType;
        // Exactly the first three candidates are reported. The list must hold at least three, or
        // indexing throws, and any candidates past the third are left out.
        s_refreshEmployeeList.quality_1 = staffList.CandidateInfos[0].Rank;
        s_refreshEmployeeList.quality_2 = staffList.CandidateInfos[1].Rank;
        s_refreshEmployeeList.quality_3 = staffList.CandidateInfos[2].Rank;
        Report("refresh_employee_list", JsonConvert.SerializeObject(s_refreshEmployeeList));
    }

    private static readonly empolyee_train s_empolyeeTrain = new empolyee_train();
    public static void OnEvent_empolyee_train(Staff staff, int cost)
    {
        var playerSystem = GameSystemLocator.PlayerSystem;
        s_empolyeeTrain.stageID = playerSystem.CurMapID;
        s_empolyeeTrain.neighborhood_level = playerSystem.NeighborhoodUnlockLevel;
        s_empolyeeTrain.zone_instance_id = staff.Owner.Id;
        s_empolyeeTrain.zone_base_id = staff.Owner.BaseID;
        s_empolyeeTrain.employee_ID = staff.TrainingID;
        s_empolyeeTrain.employee_level = staff.Level;
        s_empolyeeTrain.number = cost;
        // Currency follows the training cost item: 1 for gold, 2 otherwise.
        // OnEvent_employee_upgrade applies the same rule.
        s_empolyeeTrain.currency = staff.TrainingConfig.TrainingCostItem == (int)ItemID.Gold ? 1 : 2;
        Report("empolyee_train", JsonConvert.SerializeObject(s_empolyeeTrain));
    }

    private static readonly employee_upgrade s_employeeUpgrade = new employee_upgrade();
    public static void OnEvent_employee_upgrade(Staff staff, int cost)
    {
        var playerSystem = GameSystemLocator.PlayerSystem;
        s_employeeUpgrade.stageID = playerSystem.CurMapID;
        s_employeeUpgrade.neighborhood_level = playerSystem.NeighborhoodUnlockLevel;
        s_employeeUpgrade.zone_instance_id = staff.Owner.Id;
        s_employeeUpgrade.zone_base_id = staff.Owner.BaseID;
        s_employeeUpgrade.employee_ID = staff.TrainingID;
        s_employeeUpgrade.employee_level = staff.Level;
        s_employeeUpgrade.number = cost;
        s_employeeUpgrade.currency = staff.TrainingConfig.TrainingCostItem == (int)ItemID.Gold ? 1 : 2;
        Report("employee_upgrade", JsonConvert.SerializeObject(s_employeeUpgrade));
    }

    /// <summary>
    /// The caller supplies the finished payload, and it is sent unchanged.
    /// </summary>
    public static void OnEvent_zone_function_complete(ref zone_function_complete eventData)
    {
        Report("zone_function_complete", JsonConvert.SerializeObject(eventData));
    }

    private static readonly use_soda s_useSoda = new use_soda();
    public static void OnEvent_use_soda(Zone zone)
    {
        var playerSystem = GameSystemLocator.PlayerSystem;
        s_useSoda.zone_base_id = zone.BaseID;
        s_useSoda.zone_instance_id = zone.Id;
        s_useSoda.stageID = playerSystem.CurMapID;
        s_useSoda.neighborhood_level = playerSystem.NeighborhoodUnlockLevel;
        Report("use_soda", JsonConvert.SerializeObject(s_useSoda));
    }

    private static readonly cure_patient s_curePatient = new cure_patient();
    public static void OnEvent_cure_patient(Patient patient)
    {
        // The flag is set before sending, so only the first call per preferences store reports. It
        // goes out under the name cure_patient_first.
        if (PlayerPrefs.GetInt("cure_patient", 0) == 1) return;
        PlayerPrefs.SetInt("cure_patient", 1);
        var playerSystem = GameSystemLocator.PlayerSystem;
        s_curePatient.stageID = playerSystem.CurMapID;
        s_curePatient.neighborhood_level = playerSystem.NeighborhoodUnlockLevel;
        // The patient must be in a zone, because CurrentZone supplies both zone IDs.
        s_curePatient.zone_base_id = patient.CurrentZone.BaseID;
        s_curePatient.zone_instance_id = patient.CurrentZone.Id;
        s_curePatient.illness_id = patient.IllnessID;
        Report("cure_patient_first", JsonConvert.SerializeObject(s_curePatient));
    }

    private static readonly add_mechanism_active s_addMechanismActive = new add_mechanism_active();
    public static void OnEvent_add_mechanism_active(Zone zone, int mechanismType)
    {
        s_addMechanismActive.mechanism_type = mechanismType;
        s_addMechanismActive.zone_instance_id = zone.Id;
        s_addMechanismActive.zone_base_id = zone.BaseID;
        s_addMechanismActive.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_addMechanismActive.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        Report("add_mechanism_active", JsonConvert.SerializeObject(s_addMechanismActive));
    }

    private static readonly offline_reward_claim s_offlineRewardClaim = new offline_reward_claim();
    public static void OnEvent_offline_reward_claim(int CurrencyType, int count)
    {
        s_offlineRewardClaim.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_offlineRewardClaim.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_offlineRewardClaim.currency = CurrencyType;
        s_offlineRewardClaim.number = count;
        Report("offline_reward_claim", JsonConvert.SerializeObject(s_offlineRewardClaim));
    }

    private static readonly circle_event_claim s_circleEventClaim = new circle_event_claim();
    public static void OnEvent_circle_event_claim(GameConfig.CycleEventFunction eventFunction, GameConfig.StaffType staffType, GameConfig.RankType rankType)
    {
        s_circleEventClaim.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_circleEventClaim.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_circleEventClaim.circle_event_type = (int)eventFunction;
        // The staff type and quality are meaningful only for the DevelopmentProject cycle event. Every
        // other event type sends 0 for both, so values left over from an earlier claim are not
        // reused.
        if (eventFunction == GameConfig.CycleEventFunction.DevelopmentProject)
        {
            s_circleEventClaim.empolyee_type = (int)staffType;
            s_circleEventClaim.empolyee_quality = (int)rankType;
        }
        else
        {
            s_circleEventClaim.empolyee_type = 0;
            s_circleEventClaim.empolyee_quality = 0;
        }
        Report("circle_event_claim", JsonConvert.SerializeObject(s_circleEventClaim));
    }
    /// <summary>
    /// This overload is for callers with no staff data. It sets only the stage, level and event
    /// type fields before sending.
    /// </summary>
    public static void OnEvent_circle_event_claim(GameConfig.CycleEventFunction eventFunction)
    {
        s_circleEventClaim.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_circleEventClaim.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_circleEventClaim.circle_event_type = (int)eventFunction;
        Report("circle_event_claim", JsonConvert.SerializeObject(s_circleEventClaim));
    }

    /// <summary>
    /// Refuse events use the circle_event_popup payload type, but through an instance separate from
    /// s_circleEventPopup.
    /// </summary>
    private static readonly circle_event_popup s_circleEventRefuse = new circle_event_popup();
    public static void OnEvent_circle_event_refuse(GameConfig.CycleEventFunction eventFunction)
    {
        s_circleEventRefuse.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_circleEventRefuse.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_circleEventRefuse.circle_event_type = (int)eventFunction;
        Report("circle_event_refuse", JsonConvert.SerializeObject(s_circleEventRefuse));
    }

    private static readonly circle_event_popup s_circleEventPopup = new circle_event_popup();
    public static void OnEvent_circle_event_popup(GameConfig.CycleEventFunction eventFunction)
    {
        s_circleEventPopup.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_circleEventPopup.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_circleEventPopup.circle_event_type = (int)eventFunction;
        Report("circle_event_popup", JsonConvert.SerializeObject(s_circleEventPopup));
    }

    private static readonly diamond_clam s_diamondClam = new diamond_clam();
    public static void OnEvent_diamond_clam(bool isDouble, int count)
    {
        s_diamondClam.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_diamondClam.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_diamondClam.is_double = isDouble;
        s_diamondClam.number = count;
        Report("diamond_clam", JsonConvert.SerializeObject(s_diamondClam));
    }

    public static void OnEvent_loading_end_first()
    {
        // This once-only event reports first and then sets its flag. It sends only the event name
        // with an empty string as data.
        if (PlayerPrefs.GetInt("loading_end_first", 0) != 0) return;
        Report("loading_end_first", string.Empty);
        PlayerPrefs.SetInt("loading_end_first", 1);
    }

    private static readonly mission_complete_anim_end s_issionCompleteAnimEnd = new mission_complete_anim_end();
    public static void OnEvent_mission_complete_anim_end()
    {
        // A fresh payload is built on each call instead of using a cached one. Only stageID is
        // set; every other field keeps its default.
        var data = new mission_complete_anim_end();
        data.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        Report("mission_complete_anim_end", JsonConvert.SerializeObject(data));
    }

    public static void OnEvent_name_begin()
    {
        // name_begin and name_end carry no payload, only the event name, and are sent on every
        // call.
        Report("name_begin", string.Empty);
    }

    public static void OnEvent_name_end()
    {
        Report("name_end", string.Empty);
    }

    public static void OnEvent_neighborhood_detail_btn_click_first()
    {
        // Uses the same report-then-flag once-only pattern as OnEvent_loading_end_first.
        if (PlayerPrefs.GetInt("neighborhood_detail_btn_click_first", 0) != 0) return;
        Report("neighborhood_detail_btn_click_first", string.Empty);
        PlayerPrefs.SetInt("neighborhood_detail_btn_click_first", 1);
    }

    public static void OnEvent_patient_in_first()
    {
        // The same once-only pattern, keyed by its own event name.
        if (PlayerPrefs.GetInt("patient_in_first", 0) != 0) return;
        Report("patient_in_first", string.Empty);
        PlayerPrefs.SetInt("patient_in_first", 1);
    }

    private static readonly role_login s_roleLogin = new role_login();
    public static void OnEvent_role_login()
    {
        // is_first is true only on the first login per preferences store. That call also reports
        // the first-login user property with the LoginService user ID.
        var is_first = PlayerPrefs.GetInt("role_login", 0) == 0;
        if (is_first)
        {
            PlayerPrefs.SetInt("role_login", 1);
            UserPropertiesReporter.ReportFirstLogin(LoginService.Instance.UserID);
        }
        s_roleLogin.is_first = is_first;
        Report("role_login", JsonConvert.SerializeObject(s_roleLogin));
        // The three SDK login events are sent on every call, first login or not.
        SDKProvider.Instance.TrackAFEvent("af_login", "");
        SDKProvider.Instance.TrackFirebaseEvent("Login_in", "");
        SDKProvider.Instance.TrackFacebookEvent("fb_mobile_launch", "");
    }

    private static readonly story_begin s_storyBegin = new story_begin();
    public static void OnEvent_story_begin(int storyID)
    {
        s_storyBegin.story_id = storyID;
        Report("story_begin", JsonConvert.SerializeObject(s_storyBegin));
    }

    private static readonly story_end s_storyEnd = new story_end();
    public static void OnEvent_story_end(int storyID)
    {
        s_storyEnd.story_id = storyID;
        Report("story_end", JsonConvert.SerializeObject(s_storyEnd));
    }

    private static readonly warning_icon_click s_warningIconClick = new warning_icon_click();
    public static void OnEvent_warning_icon_click(WarningType warningType)
    {
        // The warning type's enum name is appended to the key, so each type keeps its own
        // first-click flag. Unlike the once-only events, this one is sent on every click, and
        // is_first separates the first click from later ones.
        var key = $"warning_icon_click{warningType}";
        var isFirst = PlayerPrefs.GetInt(key, 0) == 0;
        if (isFirst)
        {
            PlayerPrefs.SetInt(key, 1);
        }
        s_warningIconClick.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_warningIconClick.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_warningIconClick.warning_type = (int)warningType;
        s_warningIconClick.is_first = isFirst;
        Report("warning_icon_click", JsonConvert.SerializeObject(s_warningIconClick));
    }

    private static readonly diamond_exchange_money s_diamondExchangeMoney = new diamond_exchange_money();
    public static void OnEvent_diamond_exchange_money()
    {
        s_diamondExchangeMoney.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_diamondExchangeMoney.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        Report("diamond_exchange_money", JsonConvert.SerializeObject(s_diamondExchangeMoney));
    }

    private static readonly diamond_exchange_soda s_diamondExchangeSoda = new diamond_exchange_soda();
    public static void OnEvent_diamond_exchange_soda()
    {
        s_diamondExchangeSoda.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_diamondExchangeSoda.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        Report("diamond_exchange_soda", JsonConvert.SerializeObject(s_diamondExchangeSoda));
    }

    private static readonly enter_stage s_enterStage = new enter_stage();
    /// <summary>
    /// The map ID comes from the caller rather than PlayerSystem.CurMapID. isFirst defaults to
    /// false when omitted.
    /// </summary>
    public static void OnEvent_enter_stage(int mapID, bool isFirst = false)
    {
        s_enterStage.stageID = mapID;
        s_enterStage.start_time = TimeUtil.GetCurrentTimestampInMilliseconds();
        s_enterStage.is_first = isFirst;
        Report("enter_stage", JsonConvert.SerializeObject(s_enterStage));
    }

    private static readonly end_stage s_endStage = new end_stage();
    public static void OnEvent_end_stage()
    {
        s_endStage.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_endStage.end_time = TimeUtil.GetCurrentTimestampInMilliseconds();
        Report("end_stage", JsonConvert.SerializeObject(s_endStage));
    }

    private static readonly research_skill s_researchSkill = new research_skill();
    public static void OnEvent_research_skill(int skillID)
    {
        s_researchSkill.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_researchSkill.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_researchSkill.skill_id = skillID;
        Report("research_skill", JsonConvert.SerializeObject(s_researchSkill));
    }

    private static readonly research_skill_speed_up s_researchSkillSpeedUp = new research_skill_speed_up();
    public static void OnEvent_research_skill_speed_up(int skillID, bool isAd)
    {
        s_researchSkillSpeedUp.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_researchSkillSpeedUp.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_researchSkillSpeedUp.skill_id = skillID;
        s_researchSkillSpeedUp.is_ad = isAd;
        Report("research_skill_speed_up", JsonConvert.SerializeObject(s_researchSkillSpeedUp));
    }

    private static readonly train_skill s_trainSkill = new train_skill();
    public static void OnEvent_train_skill(int skillID, GameConfig.StaffType staffType)
    {
        s_trainSkill.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_trainSkill.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_trainSkill.skill_id = skillID;
        Report("train_skill", JsonConvert.SerializeObject(s_trainSkill));
    }

    private static readonly train_skill_speed_up s_trainSkillSpeedUp = new train_skill_speed_up();
    public static void OnEvent_train_skill_speed_up(int skillID, GameConfig.StaffType staffType, bool isAd)
    {
        s_trainSkillSpeedUp.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_trainSkillSpeedUp.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        s_trainSkillSpeedUp.skill_id = skillID;
        s_trainSkillSpeedUp.is_ad = isAd;
        s_trainSkillSpeedUp.empolyee_type = (int)staffType;
        Report("train_skill_speed_up", JsonConvert.SerializeObject(s_trainSkillSpeedUp));
    }

    private static readonly unlock_stage s_unlock_stage = new unlock_stage();
    /// <summary>
    /// Both stage and level come from the caller, so this can report a stage other than the current
    /// map.
    /// </summary>
    public static void OnEvent_Unlock_stage(int stageID, int neighborhoodLevel)
    {
        s_unlock_stage.stageID = stageID;
        s_unlock_stage.neighborhood_level = neighborhoodLevel;

        Report("unlock_stage", JsonConvert.SerializeObject(s_unlock_stage));
    }

    private static readonly silver_ui_open_first s_silver_ui_open_first = new silver_ui_open_first();
    public static void OnEvent_silver_ui_open_first()
    {
        // The flag is set before sending, so only the first opening per preferences store is
        // reported.
        if (PlayerPrefs.GetInt("silver_ui_open_first", 0) == 1) return;
        PlayerPrefs.SetInt("silver_ui_open_first", 1);
        s_silver_ui_open_first.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_silver_ui_open_first.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;

        Report("silver_ui_open_first", JsonConvert.SerializeObject(s_silver_ui_open_first));
    }

    private static silver_claim s_silver_claim = new silver_claim();
    public static void OnEvent_silver_claim(int silverCount)
    {
        s_silver_claim.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_silver_claim.neighborhood_level = GameSystemLocator.PlayerSystem.NeighborhoodUnlockLevel;
        // This payload also carries PlayerSystem.HospitalLevel, alongside stage and neighborhood
        // level.
        s_silver_claim.hospital_level = GameSystemLocator.PlayerSystem.HospitalLevel;
        s_silver_claim.silver_count = silverCount;

        Report("silver_claim", JsonConvert.SerializeObject(s_silver_claim));
    }

    private static zone_ribbon_cutting s_zoneRibbonCutting = new zone_ribbon_cutting();
    public static void OnEvent_zone_ribbon_cutting(Zone zone)
    {
        s_zoneRibbonCutting.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_zoneRibbonCutting.hospital_level = GameSystemLocator.PlayerSystem.HospitalLevel;
        s_zoneRibbonCutting.zone_base_id = zone.BaseID;
        s_zoneRibbonCutting.zone_instance_id = zone.Id;

        Report("zone_ribbon_cutting ", JsonConvert.SerializeObject(s_zoneRibbonCutting));
    }

    private static purchase_dollarItem s_purchaseDollarItem = new purchase_dollarItem();
    public static void OnEvent_purchase_dollarItem(GameConfig.ShopConfig shopConfig, string price)
    {
        s_purchaseDollarItem.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_purchaseDollarItem.hospital_level = GameSystemLocator.PlayerSystem.HospitalLevel;
        s_purchaseDollarItem.item_id = shopConfig.GoodsId;
        // The price is sent as the string the caller gives, not parsed. Item ID and quantity come
        // from the shop config.
        s_purchaseDollarItem.item_payprice = price;
        s_purchaseDollarItem.product_count = shopConfig.GoodsQuantity;

        Report("purchase_dollarItem", JsonConvert.SerializeObject(s_purchaseDollarItem));
    }

    private static purchase_cashpack s_purchaseCashpack = new purchase_cashpack();
    public static void OnEvent_purchase_cashpack(GameConfig.ShopConfig shopConfig, int cashCount)
    {
        s_purchaseCashpack.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_purchaseCashpack.hospital_level = GameSystemLocator.PlayerSystem.HospitalLevel;
        s_purchaseCashpack.item_id = shopConfig.GoodsId;
        // The diamond price comes from the shop config, while the cash amount comes from the
        // caller.
        s_purchaseCashpack.item_diamondPrice = shopConfig.DiamondPrice;
        s_purchaseCashpack.cash_count = cashCount;

        Report("purchase_cashpack", JsonConvert.SerializeObject(s_purchaseCashpack));
    }

    private static claim_departmentLevel_reward_first s_claim_departmentLevel_reward_first = new claim_departmentLevel_reward_first();
    public static void OnEvent_claim_departmentLevel_reward_first()
    {
        // Same once-only pattern as the silver UI event: the flag is set first, then the stage and
        // hospital level are sent.
        if (PlayerPrefs.GetInt("claim_departmentLevel_reward_first", 0) == 1) return;
        PlayerPrefs.SetInt("claim_departmentLevel_reward_first", 1);
        s_claim_departmentLevel_reward_first.stageID = GameSystemLocator.PlayerSystem.CurMapID;
        s_claim_departmentLevel_reward_first.hospital_level = GameSystemLocator.PlayerSystem.HospitalLevel;

        Report("claim_departmentLevel_reward_first", JsonConvert.SerializeObject(s_claim_departmentLevel_reward_first));
    }
}
