/*
 * Decodes one dialogue line record from a Luban byte buffer: int Id and ActorID, ActorEmotion and
 * DialogueDirection enums, the Content string, and the int list NextDialogue.
 */
namespace GameConfig
{
public sealed class DialogueContentConfig :  Luban.BeanBase 
{
    public DialogueContentConfig(Luban.ByteBuf _buf) 
    {
        Id = _buf.ReadInt();
        ActorID = _buf.ReadInt();
        // Both enums are plain int casts, so an int without a named member is stored unchanged.
        Emotion = (GameConfig.ActorEmotion)_buf.ReadInt();
        Direction = (GameConfig.DialogueDirection)_buf.ReadInt();
        // After Content the buffer holds NextDialogue as a count, clamped by Math.Min to the
        // buffer's Size, followed by that many ints; a zero count yields an empty list, not null.
        Content = _buf.ReadString();
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);NextDialogue = new System.Collections.Generic.List<int>(n);for(var i = 0 ; i < n ; i++) { int _e_;  _e_ = _buf.ReadInt(); NextDialogue.Add(_e_);}}
    }

    public static DialogueContentConfig DeserializeDialogueContentConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.DialogueContentConfig(_buf);
    }

    public readonly int Id;
    public readonly int ActorID;
    public readonly GameConfig.ActorEmotion Emotion;
    public readonly GameConfig.DialogueDirection Direction;
    public readonly string Content;
    public readonly System.Collections.Generic.List<int> NextDialogue;
   
    public const int __ID__ = 517081603;
    public override int GetTypeId() => __ID__;

    public  void ResolveRef(GameConfig.Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "actorID:" + ActorID + ","
        + "emotion:" + Emotion + ","
        + "direction:" + Direction + ","
        + "content:" + Content + ","
        + "nextDialogue:" + Luban.StringUtil.CollectionToString(NextDialogue) + ","
        + "}";
    }
}
}
