/*
 * Wraps a config table that holds exactly one GameMiscConfig record of global tuning values. The
 * constructor checks the record count and then deserializes that record. Each property reads
 * straight through to the matching field of the stored record. ResolveRef passes the Tables
 * container on to the same record.
 */
namespace GameConfig
{

public class GameMisicTable
{
    /// <summary>
    /// Assigned once in the constructor, and every property below reads through it, so the table
    /// holds no values of its own.
    /// </summary>
    private readonly GameMiscConfig _data;
    public GameMisicTable(Luban.ByteBuf _buf)
    {
        // The size prefix must be exactly 1. A count of 0 or 2 throws SerializationException
        // before any record is read, so callers never get a table with a missing or ambiguous
        // record.
        if (_buf.ReadSize() != 1)
        {
            throw new Luban.SerializationException("table mode=one, but size != 1");
        }
        // The record's bytes must follow the size prefix directly, because this read starts
        // wherever ReadSize left the buffer position.
        _data = GameMiscConfig.DeserializeGameMiscConfig(_buf);
    }
    /// <summary>
    /// This and every property below is a plain pass-through getter. Each call reads the stored
    /// record's field again rather than a value cached in the table.
    /// </summary>
    public float PatientSpawnParamAlpha { get => _data.PatientSpawnParamAlpha;}

    public float PatientSpawnParamBeta { get => _data.PatientSpawnParamBeta;}

    public float PositiveRatioMultiplier { get => _data.PositiveRatioMultiplier;}

    public float BubbleDialogDuraTime { get => _data.BubbleDialogDuraTime;}

    public float SpeedingupBuildUnitCost { get => _data.SpeedingupBuildUnitCost;}

    public int ModifyMpIntervalTime { get => _data.ModifyMpIntervalTime;}

    public int ModifyHpIntervalTime { get => _data.ModifyHpIntervalTime;}

    public int InitialAbandonTreatmentProbability { get => _data.InitialAbandonTreatmentProbability;}

    public int BillionaireADIntervalTime { get => _data.BillionaireADIntervalTime;}

    public int FunctionMissingMoodCost { get => _data.FunctionMissingMoodCost;}

    public int FunctionMissingStaminaCost { get => _data.FunctionMissingStaminaCost;}

    public int StaminaRecoverInStroll { get => _data.StaminaRecoverInStroll;}

    public int ModifyToiletNeedIntervalTime { get => _data.ModifyToiletNeedIntervalTime;}

    public int SodaCount { get => _data.SodaCount;}

    public int SodaDurationTime { get => _data.SodaDurationTime;}

    public float SodaAnimatorSpeed { get => _data.SodaAnimatorSpeed;}

    public float SodaWorkTimeRatio { get => _data.SodaWorkTimeRatio;}

    public int MaxOfflineTime { get => _data.MaxOfflineTime;}

    public float OfflineGoodRatio { get => _data.OfflineGoodRatio;}

    public float PriceMultipleBase { get => _data.PriceMultipleBase;}

    public int SodaInitCount { get => _data.SodaInitCount;}

    public int ExchangeDollarNeedDiamond { get => _data.ExchangeDollarNeedDiamond;}

    public int ExchangeSodaNeedDiamond { get => _data.ExchangeSodaNeedDiamond;}

    public float ExchangeDollarMultiple { get => _data.ExchangeDollarMultiple;}

    public int ExchangeSodaCount { get => _data.ExchangeSodaCount;}

    public int LitterAffectMoodThreshold { get => _data.LitterAffectMoodThreshold;}

    public int SweepLitter { get => _data.SweepLitter;}

    public int WorkerRestRecoverStamin { get => _data.WorkerRestRecoverStamin;}

    public int WorkerRestTime { get => _data.WorkerRestTime;}

    public int CondidateRefreshTime { get => _data.CondidateRefreshTime;}

    public int AdReduceTime { get => _data.AdReduceTime;}

    public float DiamondSpeedupPrice { get => _data.DiamondSpeedupPrice;}

    public int OutsideBubbleMaxNumber { get => _data.OutsideBubbleMaxNumber;}

    public float OutSideBubbleInterval { get => _data.OutSideBubbleInterval;}

    public float PoliceAIInterval { get => _data.PoliceAIInterval;}

    public float OutSideBubbleDuraTime { get => _data.OutSideBubbleDuraTime;}

    public int StaffGoToToiletCycleTime { get => _data.StaffGoToToiletCycleTime;}

    public int StaffGoToToiletIntervalTime { get => _data.StaffGoToToiletIntervalTime;}

    public int BloodSampleTime { get => _data.BloodSampleTime;}

    public float OfflinePatientRate { get => _data.OfflinePatientRate;}

    public int PiggyBankActiveThreshold { get => _data.PiggyBankActiveThreshold;}

    public int LevelIdleGainsIntervalTime { get => _data.LevelIdleGainsIntervalTime;}

    /// <summary>
    /// The table adds no resolution work of its own and only forwards the Tables container to its
    /// one record.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        _data.ResolveRef(tables);
    }
}

}
