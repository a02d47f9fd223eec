/*
 * Holds an item id and amount pair decoded from a ByteBuf, ItemID first and then Count, both as
 * ints; it has no references to resolve.
 */
using Luban;

namespace GameConfig
{
public sealed class ConsumptionDesc :  Luban.BeanBase 
{
	public ConsumptionDesc(ByteBuf _buf) 
	{
		ItemID = _buf.ReadInt();
		Count = _buf.ReadInt();
	}

	public static ConsumptionDesc DeserializeConsumptionDesc(ByteBuf _buf)
	{
		return new GameConfig.ConsumptionDesc(_buf);
	}

	/// <summary>
	/// 物品id
	/// </summary>
	public readonly int ItemID;
	 /// <summary>
	 /// 消耗数值
	 /// </summary>
	public readonly int Count;
   
   
	public const int __ID__ = -629417812;
	public override int GetTypeId() => __ID__;

	public void ResolveRef(Tables tables)
	{
	}

	public override string ToString()
	{
		// With ItemID 5 and Count 2 the output is "{ itemID:5,count:2,}", trailing comma included.
		return "{ "
		+ "itemID:" + ItemID + ","
		+ "count:" + Count + ","
		+ "}";
	}
}
}
