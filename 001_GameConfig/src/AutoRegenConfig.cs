/*
 * Decodes one auto-regeneration row from a ByteBuf: an AutoRegenType id, four ints and a
 * GameplayFeatureType, each read as a 32-bit int in declaration order. ResolveRef does nothing
 * because the row holds no nested beans.
 */
using Luban;

namespace GameConfig
{
public sealed class AutoRegenConfig :  Luban.BeanBase 
{
	public AutoRegenConfig(ByteBuf _buf) 
	{
		Id = (GameConfig.AutoRegenType)_buf.ReadInt();
		UpLimit = _buf.ReadInt();
		RegenerationInterval = _buf.ReadInt();
		RecoverCount = _buf.ReadInt();
		// The enum is cast directly from the stored int, so a value outside the defined members
		// still loads without error.
		DependencyFeature = (GameConfig.GameplayFeatureType)_buf.ReadInt();
		ItemID = _buf.ReadInt();
	}

	public static AutoRegenConfig DeserializeAutoRegenConfig(ByteBuf _buf)
	{
		return new GameConfig.AutoRegenConfig(_buf);
	}

	public readonly GameConfig.AutoRegenType Id;
	public readonly int UpLimit;
	public readonly int RegenerationInterval;
	public readonly int RecoverCount;
	public readonly GameConfig.GameplayFeatureType DependencyFeature;
	public readonly int ItemID;
   
   
	public const int __ID__ = 1571089552;
	public override int GetTypeId() => __ID__;

	public void ResolveRef(Tables tables)
	{
	}

	public override string ToString()
	{
		return "{ "
		+ "id:" + Id + ","
		+ "upLimit:" + UpLimit + ","
		+ "regenerationInterval:" + RegenerationInterval + ","
		+ "recoverCount:" + RecoverCount + ","
		+ "dependencyFeature:" + DependencyFeature + ","
		+ "itemID:" + ItemID + ","
		+ "}";
	}
}
}
