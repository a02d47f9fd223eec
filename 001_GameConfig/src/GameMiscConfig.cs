/*
 * Decodes a single record of game-wide tuning values from a Luban byte buffer into readonly
 * fields, mixing float and int reads in one fixed order. The constructor is the only place the
 * values are set; ResolveRef has nothing to resolve and is empty, and ToString prints each field
 * for inspection.
 */
namespace GameConfig
{
public sealed class GameMiscConfig :  Luban.BeanBase 
{
    public GameMiscConfig(Luban.ByteBuf _buf) 
    {
        // The first five values are floats; every read here consumes the next stored value, so
        // reordering lines or swapping a ReadFloat for a ReadInt misreads this field and can shift
        // all that follow.
        PatientSpawnParamAlpha = _buf.ReadFloat();
        PatientSpawnParamBeta = _buf.ReadFloat();
        PositiveRatioMultiplier = _buf.ReadFloat();
        BubbleDialogDuraTime = _buf.ReadFloat();
        SpeedingupBuildUnitCost = _buf.ReadFloat();
        // From here ModifyMpIntervalTime through SodaDurationTime are read as ints; the Mp and Hp
        // intervals are in seconds per their summaries.
        ModifyMpIntervalTime = _buf.ReadInt();
        ModifyHpIntervalTime = _buf.ReadInt();
        InitialAbandonTreatmentProbability = _buf.ReadInt();
        BillionaireADIntervalTime = _buf.ReadInt();
        FunctionMissingMoodCost = _buf.ReadInt();
        FunctionMissingStaminaCost = _buf.ReadInt();
        StaminaRecoverInStroll = _buf.ReadInt();
        ModifyToiletNeedIntervalTime = _buf.ReadInt();
        // Per its summary SodaCount is the diamond yield of a soda sale, not a stock of sodas; the
        // starting stock is SodaInitCount, read later.
        SodaCount = _buf.ReadInt();
        SodaDurationTime = _buf.ReadInt();
        // Two floats for the soda machine's animation speed and work-time ratio break the int run,
        // then MaxOfflineTime returns to an int in seconds.
        SodaAnimatorSpeed = _buf.ReadFloat();
        SodaWorkTimeRatio = _buf.ReadFloat();
        MaxOfflineTime = _buf.ReadInt();
        // OfflineGoodRatio and PriceMultipleBase are floats; OfflineGoodRatio has no summary, so
        // only its float type is fixed here.
        OfflineGoodRatio = _buf.ReadFloat();
        PriceMultipleBase = _buf.ReadFloat();
        // Three ints follow: the starting soda count and the diamond costs of the two exchange
        // systems.
        SodaInitCount = _buf.ReadInt();
        ExchangeDollarNeedDiamond = _buf.ReadInt();
        ExchangeSodaNeedDiamond = _buf.ReadInt();
        // ExchangeDollarMultiple is a float multiplier while ExchangeSodaCount, read next, is an
        // int count, so the two exchange outputs are stored as different kinds.
        ExchangeDollarMultiple = _buf.ReadFloat();
        ExchangeSodaCount = _buf.ReadInt();
        // Six ints follow, LitterAffectMoodThreshold through AdReduceTime.
        LitterAffectMoodThreshold = _buf.ReadInt();
        SweepLitter = _buf.ReadInt();
        WorkerRestRecoverStamin = _buf.ReadInt();
        WorkerRestTime = _buf.ReadInt();
        CondidateRefreshTime = _buf.ReadInt();
        AdReduceTime = _buf.ReadInt();
        // DiamondSpeedupPrice is a float, unlike the int AdReduceTime before it, and
        // OutsideBubbleMaxNumber after it is an int again.
        DiamondSpeedupPrice = _buf.ReadFloat();
        OutsideBubbleMaxNumber = _buf.ReadInt();
        // Three floats for the outside-bubble interval, the police AI interval and the
        // outside-bubble duration, so these timings can hold fractions while the staff timers
        // below are ints.
        OutSideBubbleInterval = _buf.ReadFloat();
        PoliceAIInterval = _buf.ReadFloat();
        OutSideBubbleDuraTime = _buf.ReadFloat();
        // Three ints: the staff toilet check cycle, the staff toilet time and the blood sample
        // time.
        StaffGoToToiletCycleTime = _buf.ReadInt();
        StaffGoToToiletIntervalTime = _buf.ReadInt();
        BloodSampleTime = _buf.ReadInt();
        // OfflinePatientRate is a float; the last two values, PiggyBankActiveThreshold and
        // LevelIdleGainsIntervalTime, are ints.
        OfflinePatientRate = _buf.ReadFloat();
        PiggyBankActiveThreshold = _buf.ReadInt();
        // This is the final read, so the buffer ends up just past this record.
        LevelIdleGainsIntervalTime = _buf.ReadInt();
    }

    /// <summary>
    /// Runs the constructor on the buffer, which leaves the buffer positioned just past this
    /// record's last value.
    /// </summary>
    public static GameMiscConfig DeserializeGameMiscConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.GameMiscConfig(_buf);
    }

    /// <summary>
    /// These four fields carry no summary; the code fixes only that each is a float, read first in
    /// the order listed.
    /// </summary>
    public readonly float PatientSpawnParamAlpha;
    public readonly float PatientSpawnParamBeta;
    public readonly float PositiveRatioMultiplier;
    public readonly float BubbleDialogDuraTime;
    /// <summary>
    /// 加速建造单价
    /// </summary>
    public readonly float SpeedingupBuildUnitCost;
    /// <summary>
    /// 修改mp的间隔时间,单位为秒
    /// </summary>
    public readonly int ModifyMpIntervalTime;
    /// <summary>
    /// 修改hp的间隔时间,单位为秒
    /// </summary>
    public readonly int ModifyHpIntervalTime;
    /// <summary>
    /// 初始化的弃疗概率
    /// </summary>
    public readonly int InitialAbandonTreatmentProbability;
    /// <summary>
    /// 超级富豪广告出现时间间隔
    /// </summary>
    public readonly int BillionaireADIntervalTime;
    /// <summary>
    /// 设施缺失扣moods值
    /// </summary>
    public readonly int FunctionMissingMoodCost;
    /// <summary>
    /// 设施缺失扣体力值
    /// </summary>
    public readonly int FunctionMissingStaminaCost;
    /// <summary>
    /// 员工巡逻恢复的体力值
    /// </summary>
    public readonly int StaminaRecoverInStroll;
    /// <summary>
    /// 修改厕所需求的间隔时间
    /// </summary>
    public readonly int ModifyToiletNeedIntervalTime;
    /// <summary>
    /// 汽水售卖产出的钻石数量
    /// </summary>
    public readonly int SodaCount;
    /// <summary>
    /// 汽水自动售卖时间间隔
    /// </summary>
    public readonly int SodaDurationTime;
    /// <summary>
    /// 汽水机动画播放速度
    /// </summary>
    public readonly float SodaAnimatorSpeed;
    /// <summary>
    /// 汽水工作时间比率
    /// </summary>
    public readonly float SodaWorkTimeRatio;
    /// <summary>
    /// 离线最大时间,单位为秒
    /// </summary>
    public readonly int MaxOfflineTime;
    /// <summary>
    /// This float carries no summary; it is read between MaxOfflineTime and PriceMultipleBase.
    /// </summary>
    public readonly float OfflineGoodRatio;
    /// <summary>
    /// 优惠价格系数
    /// </summary>
    public readonly float PriceMultipleBase;
    /// <summary>
    /// 游戏开始时的汽水数量
    /// </summary>
    public readonly int SodaInitCount;
    /// <summary>
    /// 兑换金币系统的钻石花费数量
    /// </summary>
    public readonly int ExchangeDollarNeedDiamond;
    /// <summary>
    /// 兑换汽水系统的钻石花费数量
    /// </summary>
    public readonly int ExchangeSodaNeedDiamond;
    /// <summary>
    /// 兑换金币系统的金币基础产出乘数
    /// </summary>
    public readonly float ExchangeDollarMultiple;
    /// <summary>
    /// 兑换汽水系统的汽水基础产出数量
    /// </summary>
    public readonly int ExchangeSodaCount;
    /// <summary>
    /// 该数值影响精神状况条开始变化需要病例大于该数值
    /// </summary>
    public readonly int LitterAffectMoodThreshold;
    /// <summary>
    /// 棍子扫地间隔
    /// </summary>
    public readonly int SweepLitter;
    /// <summary>
    /// 员工休息恢复的体力值
    /// </summary>
    public readonly int WorkerRestRecoverStamin;
    /// <summary>
    /// 员工休息时间
    /// </summary>
    public readonly int WorkerRestTime;
    /// <summary>
    /// 刷新候补者队列所需时间
    /// </summary>
    public readonly int CondidateRefreshTime;
    /// <summary>
    /// 广告减少时间
    /// </summary>
    public readonly int AdReduceTime;
    /// <summary>
    /// 钻石加速时的匹配单价
    /// </summary>
    public readonly float DiamondSpeedupPrice;
    /// <summary>
    /// 当前野外的最大犯病病人数量
    /// </summary>
    public readonly int OutsideBubbleMaxNumber;
    /// <summary>
    /// 野外犯病间隔
    /// </summary>
    public readonly float OutSideBubbleInterval;
    /// <summary>
    /// 警察AI间隔
    /// </summary>
    public readonly float PoliceAIInterval;
    /// <summary>
    /// 野外犯病持续时间
    /// </summary>
    public readonly float OutSideBubbleDuraTime;
    /// <summary>
    /// 员工上厕所检测间隔
    /// </summary>
    public readonly int StaffGoToToiletCycleTime;
    /// <summary>
    /// 员工上厕所的时间
    /// </summary>
    public readonly int StaffGoToToiletIntervalTime;
    /// <summary>
    /// 采血乐高上检查所需的时间
    /// </summary>
    public readonly int BloodSampleTime;
    /// <summary>
    /// 离线时最低恢复比率
    /// </summary>
    public readonly float OfflinePatientRate;
    /// <summary>
    /// 存钱罐刷新钻石时间间隔
    /// </summary>
    public readonly int PiggyBankActiveThreshold;
    /// <summary>
    /// 医院的营收时间间隔
    /// </summary>
    public readonly int LevelIdleGainsIntervalTime;
   
    /// <summary>
    /// GetTypeId returns this fixed constant for every instance of the type.
    /// </summary>
    public const int __ID__ = -352100096;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Empty because no field refers to another table.
    /// </summary>
    public  void ResolveRef(GameConfig.Tables tables)
    {
    }

    /// <summary>
    /// Labels are mixed-case, e.g. patientSpawnParamAlpha beside SpeedingupBuildUnitCost, so text
    /// matching must not assume one casing; floats format with the current culture, so 0.5 may show
    /// as 0,5.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "patientSpawnParamAlpha:" + PatientSpawnParamAlpha + ","
        + "patientSpawnParamBeta:" + PatientSpawnParamBeta + ","
        + "positiveRatioMultiplier:" + PositiveRatioMultiplier + ","
        + "bubbleDialogDuraTime:" + BubbleDialogDuraTime + ","
        + "SpeedingupBuildUnitCost:" + SpeedingupBuildUnitCost + ","
        + "ModifyMpIntervalTime:" + ModifyMpIntervalTime + ","
        + "ModifyHpIntervalTime:" + ModifyHpIntervalTime + ","
        + "InitialAbandonTreatmentProbability:" + InitialAbandonTreatmentProbability + ","
        + "billionaireADIntervalTime:" + BillionaireADIntervalTime + ","
        + "FunctionMissingMoodCost:" + FunctionMissingMoodCost + ","
        + "FunctionMissingStaminaCost:" + FunctionMissingStaminaCost + ","
        + "StaminaRecoverInStroll:" + StaminaRecoverInStroll + ","
        + "ModifyToiletNeedIntervalTime:" + ModifyToiletNeedIntervalTime + ","
        + "SodaCount:" + SodaCount + ","
        + "SodaDurationTime:" + SodaDurationTime + ","
        + "SodaAnimatorSpeed:" + SodaAnimatorSpeed + ","
        + "SodaWorkTimeRatio:" + SodaWorkTimeRatio + ","
        + "MaxOfflineTime:" + MaxOfflineTime + ","
        + "OfflineGoodRatio:" + OfflineGoodRatio + ","
        + "PriceMultipleBase:" + PriceMultipleBase + ","
        + "SodaInitCount:" + SodaInitCount + ","
        + "ExchangeDollarNeedDiamond:" + ExchangeDollarNeedDiamond + ","
        + "ExchangeSodaNeedDiamond:" + ExchangeSodaNeedDiamond + ","
        + "ExchangeDollarMultiple:" + ExchangeDollarMultiple + ","
        + "ExchangeSodaCount:" + ExchangeSodaCount + ","
        + "litterAffectMoodThreshold:" + LitterAffectMoodThreshold + ","
        + "sweepLitter:" + SweepLitter + ","
        + "workerRestRecoverStamin:" + WorkerRestRecoverStamin + ","
        + "workerRestTime:" + WorkerRestTime + ","
        + "CondidateRefreshTime:" + CondidateRefreshTime + ","
        + "AdReduceTime:" + AdReduceTime + ","
        + "DiamondSpeedupPrice:" + DiamondSpeedupPrice + ","
        + "OutsideBubbleMaxNumber:" + OutsideBubbleMaxNumber + ","
        + "OutSideBubbleInterval:" + OutSideBubbleInterval + ","
        + "PoliceAIInterval:" + PoliceAIInterval + ","
        + "OutSideBubbleDuraTime:" + OutSideBubbleDuraTime + ","
        + "StaffGoToToiletCycleTime:" + StaffGoToToiletCycleTime + ","
        + "StaffGoToToiletIntervalTime:" + StaffGoToToiletIntervalTime + ","
        + "BloodSampleTime:" + BloodSampleTime + ","
        + "OfflinePatientRate:" + OfflinePatientRate + ","
        + "PiggyBankActiveThreshold:" + PiggyBankActiveThreshold + ","
        + "LevelIdleGainsIntervalTime:" + LevelIdleGainsIntervalTime + ","
        + "}";
    }
}
}
