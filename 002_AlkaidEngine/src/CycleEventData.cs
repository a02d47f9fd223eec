/*
 * Protobuf-net record of one cycle event's saved progress: counters, timestamps and a keyed map,
 * each written under a fixed field number that must stay the same for saved data to keep loading.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class CycleEventData : IExtensible
{
    /// <summary>
    /// Holds wire fields this contract does not declare, so protobuf-net can write them back
    /// instead of dropping them.
    /// </summary>
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// 循环事件ID
    /// </summary>
    [ProtoMember(1, Name = "ID")]
    public int Id { get; set; }

    /// <summary>
    /// 触发的次数
    /// </summary>
    [ProtoMember(2)]
    public int TriggeredTimes { get; set; }

    /// <summary>
    /// 循环进入时间，技术上是进入start时间，用于计算CD
    /// </summary>
    [ProtoMember(3)]
    public long EnterCycleTime { get; set; }

    [ProtoMember(4)]
    public long LastedTriggerTimeInCycle { get; set; }

    /// <summary>
    /// The getter-only map is filled in place during deserialization, so it is never null.
    /// </summary>
    [ProtoMember(5)]
    [ProtoMap]
    public Dictionary<int, long> UniqueTriggeredTimes { get; } = new Dictionary<int, long>();

    [ProtoMember(6)]
    public int PityAccumulate { get; set; }
}
