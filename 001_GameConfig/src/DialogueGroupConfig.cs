/*
 * Decodes one dialogue group from a Luban byte buffer: an int Id, a Name, an Actors list of ints,
 * then the ints StartDialog and EndDialog.
 */
namespace GameConfig
{
public sealed class DialogueGroupConfig :  Luban.BeanBase 
{
    public DialogueGroupConfig(Luban.ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        Name = _buf.ReadString();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);Actors = new System.Collections.Generic.List<int>(n);for(var i = 0 ; i < n ; i++) { int _e_;  _e_ = _buf.ReadInt(); Actors.Add(_e_);}}
        // These two ints follow the Actors list, stored as a count clamped by Math.Min to the
        // buffer's Size and then that many ints; a count of 2 with values 4 and 7 gives Actors [4,
        // 7].
        StartDialog = _buf.ReadInt();
        EndDialog = _buf.ReadInt();
    }

    public static DialogueGroupConfig DeserializeDialogueGroupConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.DialogueGroupConfig(_buf);
    }

    public readonly int Id;
    public readonly string Name;
    public readonly System.Collections.Generic.List<int> Actors;
    public readonly int StartDialog;
    public readonly int EndDialog;
   
    public const int __ID__ = 1366018441;
    public override int GetTypeId() => __ID__;

    public  void ResolveRef(GameConfig.Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "name:" + Name + ","
        + "actors:" + Luban.StringUtil.CollectionToString(Actors) + ","
        + "startDialog:" + StartDialog + ","
        + "endDialog:" + EndDialog + ","
        + "}";
    }
}
}
