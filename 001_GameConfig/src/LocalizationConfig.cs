/*
 * Holds one localization row: a lookup Key followed by the TextCn, TextTw and TextEn columns, read
 * as four consecutive strings. LocalizationConfigTable indexes these rows by Key.
 */
namespace GameConfig
{
public sealed class LocalizationConfig :  Luban.BeanBase 
{
    public LocalizationConfig(Luban.ByteBuf _buf) 
    {
        // The strings are read in the order Key, TextCn, TextTw, TextEn. Changing that order would
        // put each text in the wrong field without raising any error.
        Key = _buf.ReadString();
        TextCn = _buf.ReadString();
        TextTw = _buf.ReadString();
        TextEn = _buf.ReadString();
    }

    public static LocalizationConfig DeserializeLocalizationConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.LocalizationConfig(_buf);
    }

    public readonly string Key;
    public readonly string TextCn;
    public readonly string TextTw;
    public readonly string TextEn;
   
    public const int __ID__ = -1901143205;
    public override int GetTypeId() => __ID__;

    public void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "key:" + Key + ","
        + "textCn:" + TextCn + ","
        + "textTw:" + TextTw + ","
        + "textEn:" + TextEn + ","
        + "}";
    }
}

}
