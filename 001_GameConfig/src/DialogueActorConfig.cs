/*
 * Decodes one dialogue actor record from a Luban byte buffer: an int Id, Name and Portrait strings
 * and a PlayerView flag, all fixed once constructed.
 */
namespace GameConfig
{
public sealed class DialogueActorConfig :  Luban.BeanBase 
{
    public DialogueActorConfig(Luban.ByteBuf _buf) 
    {
        // Reads must keep this order because each one consumes the next stored value; moving one
        // misreads every later field.
        Id = _buf.ReadInt();
        Name = _buf.ReadString();
        Portrait = _buf.ReadString();
        PlayerView = _buf.ReadBool();
    }

    public static DialogueActorConfig DeserializeDialogueActorConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.DialogueActorConfig(_buf);
    }

    public readonly int Id;
    public readonly string Name;
    public readonly string Portrait;
    public readonly bool PlayerView;
   
    public const int __ID__ = 1671269503;
    public override int GetTypeId() => __ID__;

    public  void ResolveRef(GameConfig.Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "name:" + Name + ","
        + "portrait:" + Portrait + ","
        + "playerView:" + PlayerView + ","
        + "}";
    }
}
}
