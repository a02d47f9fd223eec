/*
 * Sends user properties to analytics through PlatformManager.SetUserProperties. Each Report method
 * fills one cached private object, serializes it with Newtonsoft.Json so field names become JSON
 * keys, and passes the text with a mode: "setOnce" for the first-login record and "set" for all
 * others. The cached objects are reused across calls, which works because each is serialized right
 * after being filled.
 */
using System;
using AlkaidEngine;
using Harerush.SDK;
using UnityEngine;

public static class UserPropertiesReporter
{
    private class prorperity_guest
    {
        public string guest;
        public string channel;
        public string first_login_time;
    }

    private static prorperity_guest _guestObj = new prorperity_guest();

    public static void ReportFirstLogin(string userID)
    {
        _guestObj.guest = userID;
        // The checks run in order, so a debug build reports "gm" even on Android or iOS; the
        // platform decides only in release builds.
        if (Debug.isDebugBuild)
        {
            _guestObj.channel = "gm";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            _guestObj.channel = "gp";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _guestObj.channel = "ios";
        }
        else
        {
            _guestObj.channel = "other";
        }

        // Uses the device's local clock in 24-hour form with no time zone attached.
        _guestObj.first_login_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        PlatformManager.GetInstance.SetUserProperties(Newtonsoft.Json.JsonConvert.SerializeObject(_guestObj), "setOnce");
    }


    private class property_last_login_event
    {
        public string last_login_time;
        public long current_money;
        public long current_diamond;
    }

    private static property_last_login_event _lastLoginEventObj = new property_last_login_event();

    public static void ReportLastLoginEvent()
    {
        _lastLoginEventObj.last_login_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        _lastLoginEventObj.current_money = GameSystemLocator.PlayerSystem.Coin;
        _lastLoginEventObj.current_diamond = GameSystemLocator.PlayerSystem.Diamond;

        PlatformManager.GetInstance.SetUserProperties(Newtonsoft.Json.JsonConvert.SerializeObject(_lastLoginEventObj), "set");
    }


    private class property_mission_id
    {
        public int mission_id;
    }

    private static property_mission_id _missionIdObj = new property_mission_id();

    /// <summary>
    /// For example, ReportMissionID(12) sends {"mission_id":12} with mode "set".
    /// </summary>
    public static void ReportMissionID(int missionID)
    {
        _missionIdObj.mission_id = missionID;
        PlatformManager.GetInstance.SetUserProperties(Newtonsoft.Json.JsonConvert.SerializeObject(_missionIdObj), "set");
    }


    private class property_department_level
    {
        public int department_level;
    }

    private static property_department_level _departmentLevelObj = new property_department_level();

    public static void ReportDepartmentLevel(int departmentLevel)
    {
        //判断当前是否跨科,假设当前地图ID为2
        var mapID = GameSystemLocator.PlayerSystem.CurMapID;
        //若玩家存档数据里的最大地图ID大于2,即玩家已经跨科
        foreach (var levelData in GameSystemLocator.SaveDataSystem.CurData.LevelDatas)
        {
            // An empty LevelDatas leaves mapID at the current map, so the level is reported.
            if (levelData.Key > mapID)
            {
                mapID = levelData.Key;
            }
        }

        // mapID now holds the highest of the current map and every saved level key. Reporting only
        // when it equals the current map keeps an earlier map's department level out once a later
        // map exists. For example, with current map 2, saved keys 1 and 2 report, but with key 3
        // also saved the method returns.
        if (mapID != GameSystemLocator.PlayerSystem.CurMapID)
        {
            return;
        }

        _departmentLevelObj.department_level = departmentLevel;
        PlatformManager.GetInstance.SetUserProperties(Newtonsoft.Json.JsonConvert.SerializeObject(_departmentLevelObj), "set");
    }


    private class property_main_task_id
    {
        public int main_task_id;
    }

    private static property_main_task_id _mainTaskIdObj = new property_main_task_id();

    public static void ReportMainTaskID(int mainTaskID)
    {
        _mainTaskIdObj.main_task_id = mainTaskID;
        PlatformManager.GetInstance.SetUserProperties(Newtonsoft.Json.JsonConvert.SerializeObject(_mainTaskIdObj), "set");
    }


    private class property_cure_task_id
    {
        public int cure_task_id;
    }

    private static property_cure_task_id _cureTaskIdObj = new property_cure_task_id();

    public static void ReportCureTaskID(int cureTaskID)
    {
        _cureTaskIdObj.cure_task_id = cureTaskID;
        PlatformManager.GetInstance.SetUserProperties(Newtonsoft.Json.JsonConvert.SerializeObject(_cureTaskIdObj), "set");
    }

    private class property_build_task_id
    {
        public int build_task_id;
    }

    private static property_build_task_id _buildTaskIdObj = new property_build_task_id();

    public static void ReportBuildTaskID(int buildTaskID)
    {
        _buildTaskIdObj.build_task_id = buildTaskID;
        PlatformManager.GetInstance.SetUserProperties(Newtonsoft.Json.JsonConvert.SerializeObject(_buildTaskIdObj), "set");
    }
}
