/// <summary>
/// 定义游戏常量
/// </summary>
public static class GameSettings
{
    /// <summary>
    /// Actor.MoveToDestination adds this to the agent's stoppingDistance to form its arrival
    /// threshold.
    /// </summary>
    public const float AIDistanceThreshold = 0.05f; // AI到达目的地的阈值，避免出现0.98/1.0 的情况
    public const int ResearchLaboratory = 60101;    // 默认生产药的研究试验室
    public const int DefaultMapID = 1;              // 默认地图ID
    public const int GoldAmount = 0;                // 默认金币数目
    public const int DiamondAmount = 0;             // 默认钻石数目
    public const int DefaultHospitalLevel = 1;      // 默认诊所等级
    public const int DefaultRDLevel = 1;            // 默认研究等级常量
    public const string PrefsKeyThirdID = "Hospial-ThirdID";    // 平台分配的用户唯一ID
    public const string PrefsKeyGameDataVersion = "GameDataVersion"; //游戏数据版本
    public const string PrefsKeyBindType = "BindType"; //绑定类型


    /// <summary>
    /// These item IDs are 1 to 5 and 7; 6 has no entry here.
    /// </summary>
    public const int GoldItemID = 1;          // 金币ID
    public const int DiamondItemID = 2;       // 钻石ID
    public const int ReputationItemID = 3;    // 声望ID
    public const int ResearchPointItemID = 4; // 研究点ID
    public const int GenePointItemID = 5;     // 基因点ID
    public const int SodaItemID = 7;          // 汽水ID

    public const float CameraZoomSpeed = 0.9f; // 相机缩放速度
    public const int CameraMinSize = 8; // 相机最小缩放大小
    public const int CameraInitSize = 12; // 相机初始缩放大小
    public const int CameraThresholdInFarLayer = 10; // 洗马桶、挨饿等声誉的提醒的触发门槛
    /// <summary>
    /// Seconds; Actor.ShowFloatingText spaces consecutive floating texts by this much.
    /// </summary>
    public const float FloatingTextIntervalTime = 1f; // 浮动文字的间隔时间
    public const float PopupNotificationIntervalTime = 1f; // 弹框左下角的间隔时间
    public const float CameraLerpTime = 0.2f; // 跳转到时的时间

    /// <summary>
    /// Unlike the const values above, these static fields can be reassigned at runtime.
    /// </summary>
    public static string ProgressCirclePrefab = "P_ProgressMarker";
    public static string CoffeeCirclePrefab = "P_CoffeeProgressMarker";
    public static string LitterPreafab = "P_Litter";
    public static int IllnessMaxLevel = 5;
    public static float StateBarFadeOutTime = 0.25f;
    public static string FX_Cured = "FX_Treatment_01";
    public static int DefaultWatchedIllnessID = 1;
    public static int FluIllnessID = 3;

    /// <summary>
    /// The three load stages are fractions that rise from 0.3 to 0.7 to 1.
    /// </summary>
    public static float TrashBinLoadP1 = 0.3f; // 垃圾桶满载度阶段1,下降阈值
    public static float TrashBinLoadP2 = 0.7f; // 垃圾桶满载度阶段2,下降阈值
    public static float TrashBinLoadP3 = 1f; // 垃圾桶满载度阶段3,下降阈值
    /// <summary>
    /// The grade thresholds rise from 5 to 10 to 20.
    /// </summary>
    public static int TrashGrade1 = 5; // 垃圾分数评级1阈值
    public static int TrashGrade2 = 10; // 垃圾分数评级2阈值
    public static int TrashGrade3 = 20; // 垃圾分数评级3阈值
}
