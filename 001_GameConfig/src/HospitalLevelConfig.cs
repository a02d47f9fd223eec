/*
 * Describes one hospital level. It holds the experience value read with the level and two nested
 * lists of reward and unlock beans, which are read from the buffer in that order. ResolveRef
 * passes the Tables container down to each list element.
 */
namespace GameConfig {
using System.Collections.Generic;
using Luban;


public sealed class HospitalLevelConfig :  Luban.BeanBase 
{
    public HospitalLevelConfig(Luban.ByteBuf _buf) 
    {
        Level = _buf.ReadInt();
        Exp = _buf.ReadInt();
        {
            // n is the smaller of the stored count and _buf.Size. For example, a count of 1000
            // with a Size of 40 reads 40 rewards, so neither the list capacity nor the loop can go
            // past that bound.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            Rewards = new List<GameConfig.ItemRewardInfo>(n);
            for(var i = 0 ; i < n ; i++)
            {
                GameConfig.ItemRewardInfo _e;
                _e = GameConfig.ItemRewardInfo.DeserializeItemRewardInfo(_buf);
                Rewards.Add(_e);
            }
        }
        {
            // This list is read only after every reward has been consumed, so the two blocks
            // cannot be swapped.
            int n = System.Math.Min(_buf.ReadSize(), _buf.Size);
            UnlockInfo = new List<GameConfig.LevelupUnlockInfo>(n);
            for(var i = 0 ; i < n ; i++)
            {
                GameConfig.LevelupUnlockInfo _e;
                _e = GameConfig.LevelupUnlockInfo.DeserializeLevelupUnlockInfo(_buf);
                UnlockInfo.Add(_e);
            }
        }
    }

    public static HospitalLevelConfig DeserializeHospitalLevelConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.HospitalLevelConfig(_buf);
    }

    /// <summary>
    /// 等级
    /// </summary>
    public readonly int Level;
    /// <summary>
    /// 下一级所需经验
    /// </summary>
    public readonly int Exp;
    /// <summary>
    /// 升级奖励
    /// </summary>
    public readonly List<GameConfig.ItemRewardInfo> Rewards;
    /// <summary>
    /// 解锁项目
    /// </summary>
    public readonly List<GameConfig.LevelupUnlockInfo> UnlockInfo;

    public const int __ID__ = -2090368724;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// Null entries are skipped through ?., and the lists themselves are always built by the
    /// constructor.
    /// </summary>
    public  void ResolveRef(Tables tables)
    {
        foreach(var _e in Rewards) { _e?.ResolveRef(tables); }
        foreach(var _e in UnlockInfo) { _e?.ResolveRef(tables); }
    }

    /// <summary>
    /// Luban.StringUtil.CollectionToString turns each list into text, so the element contents
    /// appear rather than the list type name.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "level:" + Level + ","
        + "exp:" + Exp + ","
        + "rewards:" + Luban.StringUtil.CollectionToString(Rewards) + ","
        + "unlockInfo:" + Luban.StringUtil.CollectionToString(UnlockInfo) + ","
        + "}";
    }
}

}
