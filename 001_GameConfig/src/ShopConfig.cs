/*
 * Decodes one shop entry from a ByteBuf in this order: an int id, a ShelfType, a goods id, an icon
 * and two store product ids as strings, a float pay price, then an int diamond price and an int
 * quantity.
 */
using Luban;

namespace GameConfig
{
public sealed class ShopConfig :  Luban.BeanBase 
{
	public ShopConfig(ByteBuf _buf) 
	{
		Id = _buf.ReadInt();
		ShelfType = (GameConfig.ShelfType)_buf.ReadInt();
		GoodsId = _buf.ReadInt();
		Icon = _buf.ReadString();
		AndroidProductID = _buf.ReadString();
		IosProductID = _buf.ReadString();
		// PayPrice is read with ReadFloat and DiamondPrice with ReadInt, so the stored row must
		// use those same encodings.
		PayPrice = _buf.ReadFloat();
		DiamondPrice = _buf.ReadInt();
		GoodsQuantity = _buf.ReadInt();
	}

	public static ShopConfig DeserializeShopConfig(ByteBuf _buf)
	{
		return new GameConfig.ShopConfig(_buf);
	}

	public readonly int Id;
	public readonly GameConfig.ShelfType ShelfType;
	public readonly int GoodsId;
	public readonly string Icon;
	public readonly string AndroidProductID;
	public readonly string IosProductID;
	public readonly float PayPrice;
	public readonly int DiamondPrice;
	public readonly int GoodsQuantity;
   
   
	public const int __ID__ = 396203512;
	public override int GetTypeId() => __ID__;

	public string GetProductID()
	{
		// Returns the AndroidProductID value read from the row on every call.
		return AndroidProductID;
	}

	public void ResolveRef(Tables tables)
	{
	}

	public override string ToString()
	{
		return "{ "
		+ "id:" + Id + ","
		+ "shelfType:" + ShelfType + ","
		+ "goodsId:" + GoodsId + ","
		+ "Icon:" + Icon + ","
		+ "androidProductID:" + AndroidProductID + ","
		+ "iosProductID:" + IosProductID + ","
		+ "payPrice:" + PayPrice + ","
		+ "diamondPrice:" + DiamondPrice + ","
		+ "goodsQuantity:" + GoodsQuantity + ","
		+ "}";
	}
}
}
