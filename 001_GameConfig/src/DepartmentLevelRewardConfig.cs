/*
 * Decodes one reward row for a map and level from a ByteBuf. It reads six ints in this order:
 * MapID, Level, ItemID, Count, IllnessID and IncreaseRate.
 */
using Luban;

namespace GameConfig
{
/// <summary>
/// Rows have no unique key here. DepartmentLevelRewardTable keeps them only in a list, so several
/// rows may share a MapID or a Level.
/// </summary>
public sealed class DepartmentLevelRewardConfig :  Luban.BeanBase 
{
	public DepartmentLevelRewardConfig(ByteBuf _buf) 
	{
		MapID = _buf.ReadInt();
		Level = _buf.ReadInt();
		ItemID = _buf.ReadInt();
		Count = _buf.ReadInt();
		IllnessID = _buf.ReadInt();
		IncreaseRate = _buf.ReadInt();
	}

	public static DepartmentLevelRewardConfig DeserializeDepartmentLevelRewardConfig(ByteBuf _buf)
	{
		return new GameConfig.DepartmentLevelRewardConfig(_buf);
	}

	/// <summary>
	/// 这儿可以替换为地图ID
	/// </summary>
	public readonly int MapID;
	 /// <summary>
	 /// 级数  目前最高等为10 越级的话 领取最近一次的奖励
	 /// </summary>
	public readonly int Level;
	 /// <summary>
	 /// 道具ID  -1 表示没有这等级的奖励
	 /// </summary>
	public readonly int ItemID;
	 /// <summary>
	 /// 道具数量
	 /// </summary>
	public readonly int Count;
	public readonly int IllnessID;
	 /// <summary>
	 /// 科目等级增加的产出效率
	 /// </summary>
	public readonly int IncreaseRate;
   
   
	public const int __ID__ = -471213149;
	public override int GetTypeId() => __ID__;

	public void ResolveRef(Tables tables)
	{
	}

	public override string ToString()
	{
		return "{ "
		+ "mapID:" + MapID + ","
		+ "level:" + Level + ","
		+ "itemID:" + ItemID + ","
		+ "count:" + Count + ","
		+ "illnessID:" + IllnessID + ","
		+ "increaseRate:" + IncreaseRate + ","
		+ "}";
	}
}
}
