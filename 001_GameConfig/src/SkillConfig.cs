/*
 * Decodes one skill row from a ByteBuf into readonly fields. It reads an id and three strings,
 * then a list of StaffType values, then enum and int costs, timings, a PreSkill id, attribute data
 * and an AutoUnlock flag. The constructor's read order must match the serialized layout exactly.
 * ResolveRef is empty, so ids such as PreSkill stay plain ints, and ToString lists every field for
 * logging.
 */
using Luban;
using System;
using System.Collections.Generic;

namespace GameConfig
{
public sealed class SkillConfig : Luban.BeanBase
{
    public SkillConfig(ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        Name = _buf.ReadString();
        Desc = _buf.ReadString();
        // After Icon, CanLearnStaffTypes is read as a size prefix capped at the buffer's Size,
        // followed by that many ints, each cast to StaffType without checking; an empty list is
        // valid.
        Icon = _buf.ReadString();
        {int n31 = System.Math.Min(_buf.ReadSize(), _buf.Size);CanLearnStaffTypes = new System.Collections.Generic.List<GameConfig.StaffType>(n31);for(var i31 = 0 ; i31 < n31 ; i31++) { GameConfig.StaffType _e31;  _e31 = (GameConfig.StaffType)_buf.ReadInt(); CanLearnStaffTypes.Add(_e31);}}
        SkillType = (GameConfig.SkillType)_buf.ReadInt();
        UnlockCost = _buf.ReadInt();
        UnlockTime = _buf.ReadInt();
        UnlockCondition = _buf.ReadInt();
        TrainingCost = _buf.ReadInt();
        TrainingTimeCost = _buf.ReadInt();
        PreSkill = _buf.ReadInt();
        // AttrType is cast to AttributeType, while SubAttrType stays a raw int with no enum
        // applied.
        AttrType = (GameConfig.AttributeType)_buf.ReadInt();
        SubAttrType = _buf.ReadInt();
        SubAttrValue = _buf.ReadInt();
        // This bool is the last field of the row, and the next row starts right after it.
        AutoUnlock = _buf.ReadBool();
    }

    public static SkillConfig DeserializeSkillConfig(ByteBuf _buf)
    {
        return new GameConfig.SkillConfig(_buf);
    }

    public readonly int Id;
    public readonly string Name;
    public readonly string Desc;
    public readonly string Icon;
    public readonly System.Collections.Generic.List<GameConfig.StaffType> CanLearnStaffTypes;
    public readonly GameConfig.SkillType SkillType;
    public readonly int UnlockCost;
    public readonly int UnlockTime;
    public readonly int UnlockCondition;
    public readonly int TrainingCost;
    public readonly int TrainingTimeCost;
    public readonly int PreSkill;
    public readonly GameConfig.AttributeType AttrType;
    public readonly int SubAttrType;
    public readonly int SubAttrValue;
    public readonly bool AutoUnlock;
   
    public const int __ID__ = -844226349;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        // CanLearnStaffTypes prints through Luban.StringUtil.CollectionToString, and the enum
        // fields print by name.
        return "{ "
        + "id:" + Id + ","
        + "name:" + Name + ","
        + "desc:" + Desc + ","
        + "icon:" + Icon + ","
        + "canLearnStaffTypes:" + Luban.StringUtil.CollectionToString(CanLearnStaffTypes) + ","
        + "skillType:" + SkillType + ","
        + "unlockCost:" + UnlockCost + ","
        + "unlockTime:" + UnlockTime + ","
        + "unlockCondition:" + UnlockCondition + ","
        + "trainingCost:" + TrainingCost + ","
        + "trainingTimeCost:" + TrainingTimeCost + ","
        + "preSkill:" + PreSkill + ","
        + "attrType:" + AttrType + ","
        + "subAttrType:" + SubAttrType + ","
        + "subAttrValue:" + SubAttrValue + ","
        + "autoUnlock:" + AutoUnlock + ","
        + "}";
    }
}
}
