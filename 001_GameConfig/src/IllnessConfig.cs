/*
 * Describes one illness. It holds display strings, an unlock condition and its value, a nested
 * ConsumptionDesc, damage and death-rate numbers, three lists of DTMethod beans, and two lists of
 * int phenotype ids with a cured-reward list between them. The constructor reads everything from a
 * Luban ByteBuf in one fixed order. ResolveRef passes the Tables container to each nested bean.
 */
namespace GameConfig {
using System.Collections.Generic;
using Luban;


public sealed class IllnessConfig :  Luban.BeanBase 
{
    public IllnessConfig(Luban.ByteBuf _buf) 
    {
        // The order of reads is the binary layout. Moving or removing any read shifts every field
        // after it.
        Id = _buf.ReadInt();
        Level = _buf.ReadInt();
        // The int is cast to the enum without a range check, so an int with no named member is
        // kept as it is.
        IllnessType = (GameConfig.IllnessProficiencyType)_buf.ReadInt();
        Name = _buf.ReadString();
        Desc = _buf.ReadString();
        AnimatorFile = _buf.ReadString();
        LockedDesc = _buf.ReadString();
        Icon = _buf.ReadString();
        SketchIcon = _buf.ReadString();
        QuadIcon = _buf.ReadString();
        UnLockCondition = (GameConfig.IllnessUnlockConditionType)_buf.ReadInt();
        ConditionValue = _buf.ReadInt();
        // The nested bean is read inline, so its bytes sit between ConditionValue and DsmId in the
        // stream.
        ConsumpItemDesc = GameConfig.ConsumptionDesc.DeserializeConsumptionDesc(_buf);
        DsmId = _buf.ReadInt();
        HpDamage = _buf.ReadInt();
        MpDamage = _buf.ReadInt();
        DamageWithComa = _buf.ReadInt();
        DeathRate = _buf.ReadFloat();
        DeathRateDelta = _buf.ReadFloat();
        UpgradeAttribute = _buf.ReadFloat();
        {
            // Each list's count is clamped to _buf.Size. For example, a stored count of 50 with a
            // Size of 12 reads 12 entries, so the capacity and loop length both stay at or below
            // Size.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            PhysicalExamMethod = new List<GameConfig.DTMethod>(n);
            for(var i = 0 ; i < n ; i++)
            {
                GameConfig.DTMethod _e;
                _e = GameConfig.DTMethod.DeserializeDTMethod(_buf);
                PhysicalExamMethod.Add(_e);
            }
        }
        {
            // This block uses the same element type and read method as the previous list, and its
            // bytes follow directly after it.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            MedicalTestMethod = new List<GameConfig.DTMethod>(n);
            for(var i = 0 ; i < n ; i++)
            {
                GameConfig.DTMethod _e;
                _e = GameConfig.DTMethod.DeserializeDTMethod(_buf);
                MedicalTestMethod.Add(_e);
            }
        }
        {
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            MedicalTreatmentMethod = new List<GameConfig.DTMethod>(n);
            for(var i = 0 ; i < n ; i++)
            {
                GameConfig.DTMethod _e;
                _e = GameConfig.DTMethod.DeserializeDTMethod(_buf);
                MedicalTreatmentMethod.Add(_e);
            }
        }
        {
            // These are plain ints, so no nested deserializer is called and ResolveRef skips this
            // list.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            Phenotypes = new List<int>(n);
            for(var i = 0 ; i < n ; i++)
            {
                int _e;
                _e = _buf.ReadInt();
                Phenotypes.Add(_e);
            }
        }
        {
            // Cured rewards are read between the two phenotype id lists, so this block must stay
            // between them.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            CuredRewards = new List<GameConfig.IllnessCuredReward>(n);
            for(var i = 0 ; i < n ; i++)
            {
                GameConfig.IllnessCuredReward _e;
                _e = GameConfig.IllnessCuredReward.DeserializeIllnessCuredReward(_buf);
                CuredRewards.Add(_e);
            }
        }
        {
            // This is the last field in the record. The next record in a table starts right after
            // these ints.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            PhenotypesOut = new List<int>(n);
            for(var i = 0 ; i < n ; i++)
            {
                int _e;
                _e = _buf.ReadInt();
                PhenotypesOut.Add(_e);
            }
        }
    }

    public static IllnessConfig DeserializeIllnessConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.IllnessConfig(_buf);
    }

    /// <summary>
    /// 疾病ID
    /// </summary>
    public readonly int Id;
    /// <summary>
    /// 等级
    /// </summary>
    public readonly int Level;
    /// <summary>
    /// 病种
    /// </summary>
    public readonly GameConfig.IllnessProficiencyType IllnessType;
    /// <summary>
    /// 疾病名
    /// </summary>
    public readonly string Name;
    /// <summary>
    /// 简介
    /// </summary>
    public readonly string Desc;
    /// <summary>
    /// Spine动画资源名，如dacp
    /// </summary>
    public readonly string AnimatorFile;
    /// <summary>
    /// 为完成解锁前置条件时的展示文本
    /// </summary>
    public readonly string LockedDesc;
    /// <summary>
    /// 图标
    /// </summary>
    public readonly string Icon;
    /// <summary>
    /// 图鉴图片
    /// </summary>
    public readonly string SketchIcon;
    /// <summary>
    /// 四宫格图片
    /// </summary>
    public readonly string QuadIcon;
    public readonly GameConfig.IllnessUnlockConditionType UnLockCondition;
    public readonly int ConditionValue;
    public readonly GameConfig.ConsumptionDesc ConsumpItemDesc;
    public readonly int DsmId;
    public readonly int HpDamage;
    public readonly int MpDamage;
    public readonly int DamageWithComa;
    public readonly float DeathRate;
    public readonly float DeathRateDelta;
    public readonly float UpgradeAttribute;
    /// <summary>
    /// 体检查询值
    /// </summary>
    public readonly List<GameConfig.DTMethod> PhysicalExamMethod;
    /// <summary>
    /// 化验查询值
    /// </summary>
    public readonly List<GameConfig.DTMethod> MedicalTestMethod;
    /// <summary>
    /// 治疗方案
    /// </summary>
    public readonly List<GameConfig.DTMethod> MedicalTreatmentMethod;
    /// <summary>
    /// 表现型
    /// </summary>
    public readonly List<int> Phenotypes;
    /// <summary>
    /// 治愈奖励
    /// </summary>
    public readonly List<GameConfig.IllnessCuredReward> CuredRewards;
    /// <summary>
    /// 治愈后表现型
    /// </summary>
    public readonly List<int> PhenotypesOut;

    /// <summary>
    /// GetTypeId returns this constant, which identifies this bean type.
    /// </summary>
    public const int __ID__ = 1871750338;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Only the bean-typed members are visited. Phenotypes and PhenotypesOut hold ints and need no
    /// resolution, and null entries are skipped through ?..
    /// </summary>
    public  void ResolveRef(Tables tables)
    {
        ConsumpItemDesc?.ResolveRef(tables);
        foreach(var _e in PhysicalExamMethod) { _e?.ResolveRef(tables); }
        foreach(var _e in MedicalTestMethod) { _e?.ResolveRef(tables); }
        foreach(var _e in MedicalTreatmentMethod) { _e?.ResolveRef(tables); }
        foreach(var _e in CuredRewards) { _e?.ResolveRef(tables); }
    }

    /// <summary>
    /// The nested ConsumptionDesc is concatenated through its own ToString, and the lists go
    /// through CollectionToString.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "level:" + Level + ","
        + "IllnessType:" + IllnessType + ","
        + "name:" + Name + ","
        + "desc:" + Desc + ","
        + "animatorFile:" + AnimatorFile + ","
        + "lockedDesc:" + LockedDesc + ","
        + "icon:" + Icon + ","
        + "sketchIcon:" + SketchIcon + ","
        + "quadIcon:" + QuadIcon + ","
        + "unLockCondition:" + UnLockCondition + ","
        + "conditionValue:" + ConditionValue + ","
        + "consumpItemDesc:" + ConsumpItemDesc + ","
        + "dsmId:" + DsmId + ","
        + "hpDamage:" + HpDamage + ","
        + "mpDamage:" + MpDamage + ","
        + "damageWithComa:" + DamageWithComa + ","
        + "deathRate:" + DeathRate + ","
        + "deathRateDelta:" + DeathRateDelta + ","
        + "upgradeAttribute:" + UpgradeAttribute + ","
        + "physicalExamMethod:" + Luban.StringUtil.CollectionToString(PhysicalExamMethod) + ","
        + "medicalTestMethod:" + Luban.StringUtil.CollectionToString(MedicalTestMethod) + ","
        + "medicalTreatmentMethod:" + Luban.StringUtil.CollectionToString(MedicalTreatmentMethod) + ","
        + "phenotypes:" + Luban.StringUtil.CollectionToString(Phenotypes) + ","
        + "curedRewards:" + Luban.StringUtil.CollectionToString(CuredRewards) + ","
        + "phenotypesOut:" + Luban.StringUtil.CollectionToString(PhenotypesOut) + ","
        + "}";
    }
}

}
