/*
 * Holds one bubble text row: a map id, a TextType kind and a string TextID, read in that order.
 * OutHospitalBubbleTextTable stores these rows in a plain list without any key.
 */
namespace GameConfig
{
public sealed class OutHospitalBubbleTextConfig :  Luban.BeanBase 
{
    public OutHospitalBubbleTextConfig(Luban.ByteBuf _buf) 
    {
        MapID = _buf.ReadInt();
        // TextType is read as an int and cast without checking that the enum defines that value.
        TextType = (TextType)_buf.ReadInt();
        TextID = _buf.ReadString();
    }

    public static OutHospitalBubbleTextConfig DeserializeOutHospitalBubbleTextConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.OutHospitalBubbleTextConfig(_buf);
    }

    public readonly int MapID;
    public readonly TextType TextType;
    public readonly string TextID;
   
    public const int __ID__ = -445943773;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "mapID:" + MapID + ","
        + "textType:" + TextType + ","
        + "textID:" + TextID + ","
        + "}";
    }
}

}
