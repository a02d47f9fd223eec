/*
 * Decodes one cyclic event row from a ByteBuf in exactly this order: twelve ints (one cast to
 * CycleEventFunction), a bool, a length-prefixed int list, four strings and a final int.
 * ResolveRef is empty because no field is resolved against another table. The scalar fields are
 * readonly, so they are fixed once the row is loaded.
 */
using Luban;

namespace GameConfig
{
public sealed class CycleEventConfig :  Luban.BeanBase 
{
	public CycleEventConfig(ByteBuf _buf) 
	{
		// Id is the key CycleEventTable uses in its dictionary, so it must be unique across rows.
		Id = _buf.ReadInt();
		// FunctionType is cast from a raw int with no range check.
		FunctionType = (GameConfig.CycleEventFunction)_buf.ReadInt();
		CycleTime = _buf.ReadInt();
		TimeSinceAppStartup = _buf.ReadInt();
		TimesWithinCycle = _buf.ReadInt();
		IntervalWithinCycle = _buf.ReadInt();
		EnableMap = _buf.ReadInt();
		DisableMap = _buf.ReadInt();
		EnableNeighborhoodLevel = _buf.ReadInt();
		DisableNeighborhoodLevel = _buf.ReadInt();
		GroupID = _buf.ReadInt();
		GroupCycleTime = _buf.ReadInt();
		// The BelongToMap list that follows is read as a size prefix, clamped with Math.Min to
		// _buf.Size, then that many ints. For example, a prefix of 2 followed by 7 and 9 gives [7,
		// 9], and a prefix of 0 gives an empty list rather than null.
		ShareTimesLimit = _buf.ReadBool();
		{ int n0 = System.Math.Min(_buf.ReadSize(), _buf.Size);BelongToMap = new System.Collections.Generic.List<int>(n0);for(var i0 = 0 ; i0 < n0 ; i0++) { int _e0;  _e0 = _buf.ReadInt(); BelongToMap.Add(_e0);}}
		NpcPortrait = _buf.ReadString();
		PopButtonIcon = _buf.ReadString();
		EventTitle = _buf.ReadString();
		EventDesc = _buf.ReadString();
		// PurplePityTimes is the last value in the row; the next row in the table starts right
		// after it.
		PurplePityTimes = _buf.ReadInt();
	}

	public static CycleEventConfig DeserializeCycleEventConfig(ByteBuf _buf)
	{
		return new GameConfig.CycleEventConfig(_buf);
	}

	public readonly int Id;
	public readonly GameConfig.CycleEventFunction FunctionType;
	public readonly int CycleTime;
	public readonly int TimeSinceAppStartup;
	/// <summary>
	/// 每个Cycle内可提供此事件多少次
	/// </summary>
	public readonly int TimesWithinCycle;
	/// <summary>
	/// 每次可以提供事件的间隔 单位：秒
	/// </summary>
	public readonly int IntervalWithinCycle;
	/// <summary>
	/// 在哪些地图开启
	/// </summary>
	public readonly int EnableMap;
	/// <summary>
	/// 等于这几个地图的进度时关闭
	/// </summary>
	public readonly int DisableMap;
	/// <summary>
	/// 此事件出现最新达到几级街区
	/// </summary>
	public readonly int EnableNeighborhoodLevel;
	/// <summary>
	/// 达到几级街区时关闭此事件
	/// </summary>
	public readonly int DisableNeighborhoodLevel;
	/// <summary>
	/// 连续事件Id
	/// </summary>
	public readonly int GroupID;
	/// <summary>
	/// 组内开启下一个事件时的产生倒计时
	/// </summary>
	public readonly int GroupCycleTime;
	 /// <summary>
	 /// 组内是否共享次数限制
	 /// </summary>
	public readonly bool ShareTimesLimit;
	/// <summary>
	/// 事件属于哪些地图
	/// </summary>
	public readonly System.Collections.Generic.List<int> BelongToMap;
	/// <summary>
	/// 对话头像
	/// </summary>
	public readonly string NpcPortrait;
	/// <summary>
	/// 进入城市页面时，冒泡图标
	/// </summary>
	public readonly string PopButtonIcon;
	/// <summary>
	/// 事件标题
	/// </summary>
	public readonly string EventTitle;
	/// <summary>
	/// 事件描述
	/// </summary>
	public readonly string EventDesc;
	/// <summary>
	/// 紫卡保底补偿
	/// </summary>
	public readonly int PurplePityTimes;
   
   
	public const int __ID__ = -784667178;
	public override int GetTypeId() => __ID__;

	public void ResolveRef(Tables tables)
	{
	}

	public override string ToString()
	{
		// BelongToMap is rendered through StringUtil.CollectionToString, for example as [7,9],
		// while every other field is concatenated directly.
		return "{ "
		+ "id:" + Id + ","
		+ "functionType:" + FunctionType + ","
		+ "cycleTime:" + CycleTime + ","
		+ "timeSinceAppStartup:" + TimeSinceAppStartup + ","
		+ "timesWithinCycle:" + TimesWithinCycle + ","
		+ "intervalWithinCycle:" + IntervalWithinCycle + ","
		+ "enableMap:" + EnableMap + ","
		+ "disableMap:" + DisableMap + ","
		+ "enableNeighborhoodLevel:" + EnableNeighborhoodLevel + ","
		+ "disableNeighborhoodLevel:" + DisableNeighborhoodLevel + ","
		+ "groupID:" + GroupID + ","
		+ "groupCycleTime:" + GroupCycleTime + ","
		+ "shareTimesLimit:" + ShareTimesLimit + ","
		+ "belongToMap:" + Luban.StringUtil.CollectionToString(BelongToMap) + ","
		+ "npcPortrait:" + NpcPortrait + ","
		+ "popButtonIcon:" + PopButtonIcon + ","
		+ "eventTitle:" + EventTitle + ","
		+ "eventDesc:" + EventDesc + ","
		+ "purplePityTimes:" + PurplePityTimes + ","
		+ "}";
	}
}
}
