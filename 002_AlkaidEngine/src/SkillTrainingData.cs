/*
 * Protobuf record of one skill training task: zone, staff index, skill and deadline.
 * PlayerSaveData.SkillTrainingTasks stores these keyed by a long.
 */
using ProtoBuf;

[ProtoContract]
public class SkillTrainingData : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoMember(1)] public int ZoneID { get; set; }
    [ProtoMember(2)] public int StaffIndex { get; set; }
    [ProtoMember(3)] public int SkillID { get; set; }
    [ProtoMember(4)] public long Deadline { get; set; }
}
