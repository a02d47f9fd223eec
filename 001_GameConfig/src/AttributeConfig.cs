/*
 * Decodes one attribute row from a Luban ByteBuf into immutable fields and formats it for
 * debugging. The constructor consumes an int enum id, two strings and three bools, in that fixed
 * order.
 */
using Luban;

namespace GameConfig
{
public sealed class AttributeConfig :  Luban.BeanBase 
{
	public AttributeConfig(ByteBuf _buf) 
	{
		// The read order must match the serialized layout exactly; swapping any two reads shifts
		// every later field and every row after this one.
		Id = (GameConfig.AttributeType)_buf.ReadInt();
		Name = _buf.ReadString();
		Icon = _buf.ReadString();
		PromoteEfficiency = _buf.ReadBool();
		Percentage = _buf.ReadBool();
		IsMoney = _buf.ReadBool();
	}

	public static AttributeConfig DeserializeAttributeConfig(ByteBuf _buf)
	{
		return new GameConfig.AttributeConfig(_buf);
	}

	public readonly GameConfig.AttributeType Id;
	public readonly string Name;
	public readonly string Icon;
	public readonly bool PromoteEfficiency;
	public readonly bool Percentage;
	public readonly bool IsMoney;
   
   
	public const int __ID__ = 1818455262;
	public override int GetTypeId() => __ID__;

	public void ResolveRef(Tables tables)
	{
	}

	public override string ToString()
	{
		return "{ "
		+ "id:" + Id + ","
		+ "name:" + Name + ","
		+ "icon:" + Icon + ","
		+ "promoteEfficiency:" + PromoteEfficiency + ","
		+ "percentage:" + Percentage + ","
		+ "isMoney:" + IsMoney + ","
		+ "}";
	}
}
}
