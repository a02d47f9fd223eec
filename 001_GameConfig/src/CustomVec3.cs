/*
 * Decodes a three-component float vector from a ByteBuf, X then Y then Z, and exposes the
 * components as read-only fields with a debug ToString.
 */
using Luban;

namespace GameConfig
{
public sealed class CustomVec3 :  Luban.BeanBase 
{
	public CustomVec3(ByteBuf _buf) 
	{
		// Each ReadFloat consumes one float, so this order defines the layout.
		AxisX = _buf.ReadFloat();
		AxisY = _buf.ReadFloat();
		AxisZ = _buf.ReadFloat();
	}

	public static CustomVec3 DeserializeCustomVec3(ByteBuf _buf)
	{
		return new GameConfig.CustomVec3(_buf);
	}

	public readonly float AxisX;
	public readonly float AxisY;
	public readonly float AxisZ;
   
   
	public const int __ID__ = 411821648;
	public override int GetTypeId() => __ID__;

	public void ResolveRef(Tables tables)
	{
	}

	public override string ToString()
	{
		return "{ "
		+ "AxisX:" + AxisX + ","
		+ "AxisY:" + AxisY + ","
		+ "AxisZ:" + AxisZ + ","
		+ "}";
	}
}
}
