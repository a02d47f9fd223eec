/*
 * Decodes one record of three values from a Luban byte buffer into readonly fields: an int cast to
 * ZoneFunctionType, then HpRecover and HpDamage.
 */
namespace GameConfig
{
public sealed class DTMethod :  Luban.BeanBase 
{
    public DTMethod(Luban.ByteBuf _buf) 
    {
        // Each read takes the next value from the buffer, so this order must match the stored
        // layout; the enum cast accepts any int, even one with no named member.
        DependencyFunction = (GameConfig.ZoneFunctionType)_buf.ReadInt();
        HpRecover = _buf.ReadInt();
        HpDamage = _buf.ReadInt();
    }

    public static DTMethod DeserializeDTMethod(Luban.ByteBuf _buf)
    {
        return new GameConfig.DTMethod(_buf);
    }

    public readonly GameConfig.ZoneFunctionType DependencyFunction;
    public readonly int HpRecover;
    public readonly int HpDamage;
   
    public const int __ID__ = 2089163153;
    public override int GetTypeId() => __ID__;

    public  void ResolveRef(GameConfig.Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "dependencyFunction:" + DependencyFunction + ","
        + "hpRecover:" + HpRecover + ","
        + "hpDamage:" + HpDamage + ","
        + "}";
    }
}
}
