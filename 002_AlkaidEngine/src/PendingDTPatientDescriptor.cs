/*
 * Pooled record of a queued patient. Clear drops only the patient reference, so the warning and
 * function types keep their values until they are reassigned.
 */
using AlkaidEngine;
using GameConfig;

/// <summary>
/// 	手术室队列里病人的信息描述
/// </summary>
public class PendingDTPatientDescriptor : IMemory
{
    public WarningType WarningType;
    public Patient PatientObj;
    public ZoneFunctionType FunctionType;

    public void Clear()
    {
        PatientObj = null;
    }

    public void Release()
    {
        MemoryPool.Release(this);
    }

    public static PendingDTPatientDescriptor PickFromPool()
    {
        return MemoryPool.Acquire<PendingDTPatientDescriptor>();
    }
}
