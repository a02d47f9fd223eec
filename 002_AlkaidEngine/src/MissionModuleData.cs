/*
 * Protobuf-net contracts for mission progress. MissionState records one mission's ID, progress
 * value and claimed flag. MissionModuleData gathers a list of these states together with the
 * mission level experience and the current mission IDs of three main lines and the level line. It
 * is nested in LevelData as field 9, so its field numbers must stay unchanged for saved data to
 * keep loading.
 */
using GameConfig;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class MissionState : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// 任务ID
    /// </summary>
    [ProtoMember(1, Name = "ID")]
    public int Id { get; set; }

    /// <summary>
    /// 任务数量
    /// </summary>
    [ProtoMember(2)]
    public int Value { get; set; }

    /// <summary>
    /// 是否领取
    /// </summary>
    [ProtoMember(3)]
    public bool Claimed { get; set; }
}

/// <summary>
/// Field numbers do not follow declaration order (MainMissions is 3, experience is 2); protobuf-net
/// matches fields by number, not position.
/// </summary>
[ProtoContract]
public class MissionModuleData : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// The list is created once and filled in place, so callers add to it rather than replace it.
    /// </summary>
    [ProtoMember(3)]
    public List<MissionState> MainMissions { get; } = new List<MissionState>();

    /// <summary>
    /// 关卡经验值
    /// </summary>
    [ProtoMember(2)]
    public int MissionLevelExp { get; set; }

    /// <summary>
    /// 主线任务线1的任务id
    /// </summary>
    [ProtoMember(4)]
    public int MissionLine1ID { get; set; }

    /// <summary>
    /// 主线任务线2的任务id
    /// </summary>
    [ProtoMember(5)]
    public int MissionLine2ID { get; set; }

    /// <summary>
    /// 主线任务线3的任务id
    /// </summary>
    [ProtoMember(6)]
    public int MissionLine3ID { get; set; }

    /// <summary>
    /// 当前关卡等级任务线的任务Id
    /// </summary>
    [ProtoMember(7)]
    public int LevelMissionLine { get; set; }
}
