/*
 * Describes one illness phenotype entry. It holds a lower and upper float bound and a
 * PhenotypeIndex, followed by five lists of effect settings and then four litter settings.
 * Everything is read in a fixed order from a Luban ByteBuf. ResolveRef visits only the CustomVec3
 * lists.
 */
namespace GameConfig {
using System.Collections.Generic;
using Luban;


public sealed class IllnessPhenotypeConfig :  Luban.BeanBase 
{
    public IllnessPhenotypeConfig(Luban.ByteBuf _buf) 
    {
        // The reads follow the binary layout. The four scalars come first, then the five lists,
        // then the litter fields.
        Id = _buf.ReadInt();
        LowerBound = _buf.ReadFloat();
        Upperbound = _buf.ReadFloat();
        PhenotypeIndex = _buf.ReadInt();
        {
            // The count is clamped to _buf.Size. For example, a stored count of 8 with a Size of 5
            // reads 5 strings.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            EffectFiles = new List<string>(n);
            for(var i = 0 ; i < n ; i++)
            {
                string _e;
                _e = _buf.ReadString();
                EffectFiles.Add(_e);
            }
        }
        {
            // Socket types are read as ints and cast without a range check.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            SocketTypes = new List<GameConfig.EffectSocketType>(n);
            for(var i = 0 ; i < n ; i++)
            {
                GameConfig.EffectSocketType _e;
                _e = (GameConfig.EffectSocketType)_buf.ReadInt();
                SocketTypes.Add(_e);
            }
        }
        {
            // Each list is clamped and read on its own. Nothing here checks that EffectFiles,
            // SocketTypes, EffectDelays, PosOffsets and Rotations have equal lengths, so code that
            // indexes them together has to handle any mismatch.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            EffectDelays = new List<float>(n);
            for(var i = 0 ; i < n ; i++)
            {
                float _e;
                _e = _buf.ReadFloat();
                EffectDelays.Add(_e);
            }
        }
        {
            // Each element is a nested CustomVec3 bean, read inline through its own deserializer.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            PosOffsets = new List<GameConfig.CustomVec3>(n);
            for(var i = 0 ; i < n ; i++)
            {
                GameConfig.CustomVec3 _e;
                _e = GameConfig.CustomVec3.DeserializeCustomVec3(_buf);
                PosOffsets.Add(_e);
            }
        }
        {
            // Rotations use the same element type and follow PosOffsets directly in the stream.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            Rotations = new List<GameConfig.CustomVec3>(n);
            for(var i = 0 ; i < n ; i++)
            {
                GameConfig.CustomVec3 _e;
                _e = GameConfig.CustomVec3.DeserializeCustomVec3(_buf);
                Rotations.Add(_e);
            }
        }
        // The litter fields come after all five lists, so their position depends on every list
        // being read in full.
        LitterFile = _buf.ReadString();
        LitterPosOffset = _buf.ReadFloat();
        LitterCount = _buf.ReadInt();
        LitterSpawnDelay = _buf.ReadFloat();
    }

    public static IllnessPhenotypeConfig DeserializeIllnessPhenotypeConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.IllnessPhenotypeConfig(_buf);
    }

    /// <summary>
    /// 表现形Id
    /// </summary>
    public readonly int Id;
    /// <summary>
    /// 比例下限
    /// </summary>
    public readonly float LowerBound;
    /// <summary>
    /// 比例上限
    /// </summary>
    public readonly float Upperbound;
    /// <summary>
    /// 对应疾病配置表中那个位置上的数据 到底是生病的表现型还是治愈后的表现型(0 治愈 1 患病)
    /// </summary>
    public readonly int PhenotypeIndex;
    /// <summary>
    /// 绑骨特效id
    /// </summary>
    public readonly List<string> EffectFiles;
    /// <summary>
    /// 特效Socket
    /// </summary>
    public readonly List<GameConfig.EffectSocketType> SocketTypes;
    /// <summary>
    /// 治疗表现形特效延迟秒
    /// </summary>
    public readonly List<float> EffectDelays;
    /// <summary>
    /// 特效矫正
    /// </summary>
    public readonly List<GameConfig.CustomVec3> PosOffsets;
    /// <summary>
    /// 特效旋转
    /// </summary>
    public readonly List<GameConfig.CustomVec3> Rotations;
    /// <summary>
    /// 垃圾id
    /// </summary>
    public readonly string LitterFile;
    /// <summary>
    /// 垃圾生成修正
    /// </summary>
    public readonly float LitterPosOffset;
    /// <summary>
    /// 垃圾生成个数
    /// </summary>
    public readonly int LitterCount;
    /// <summary>
    /// 生成
    /// </summary>
    public readonly float LitterSpawnDelay;

    public const int __ID__ = 1073889290;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Only the two CustomVec3 lists hold beans. The string, enum and float lists need no
    /// resolution, and null entries are skipped through ?..
    /// </summary>
    public  void ResolveRef(Tables tables)
    {
        foreach(var _e in PosOffsets) { _e?.ResolveRef(tables); }
        foreach(var _e in Rotations) { _e?.ResolveRef(tables); }
    }

    /// <summary>
    /// Every list is rendered through CollectionToString, so its element values appear in the
    /// output.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "lowerBound:" + LowerBound + ","
        + "upperbound:" + Upperbound + ","
        + "phenotypeIndex:" + PhenotypeIndex + ","
        + "effectFiles:" + Luban.StringUtil.CollectionToString(EffectFiles) + ","
        + "socketTypes:" + Luban.StringUtil.CollectionToString(SocketTypes) + ","
        + "effectDelays:" + Luban.StringUtil.CollectionToString(EffectDelays) + ","
        + "posOffsets:" + Luban.StringUtil.CollectionToString(PosOffsets) + ","
        + "rotations:" + Luban.StringUtil.CollectionToString(Rotations) + ","
        + "litterFile:" + LitterFile + ","
        + "litterPosOffset:" + LitterPosOffset + ","
        + "litterCount:" + LitterCount + ","
        + "litterSpawnDelay:" + LitterSpawnDelay + ","
        + "}";
    }
}

}
