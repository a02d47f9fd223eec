/*
 * Decodes a dialog bubble row from a ByteBuf: a trigger-type id and a mood, each from an int, a
 * UseIcon flag, then a length-prefixed list of strings for TextPool. ResolveRef is empty because
 * nothing points to other tables.
 */
using Luban;

namespace GameConfig
{
public sealed class DialogBubbleConfig :  Luban.BeanBase 
{
	public DialogBubbleConfig(ByteBuf _buf) 
	{
		Id = (GameConfig.DialogBubbleTriggerType)_buf.ReadInt();
		Mood = (GameConfig.MoodType)_buf.ReadInt();
		// TextPool follows this bool. Its count prefix is clamped to _buf.Size with Math.Min, then
		// that many strings are read, so a prefix of zero gives an empty list rather than null.
		UseIcon = _buf.ReadBool();
		{ int n0 = System.Math.Min(_buf.ReadSize(), _buf.Size);TextPool = new System.Collections.Generic.List<string>(n0);for(var i0 = 0 ; i0 < n0 ; i0++) { string _e0;  _e0 = _buf.ReadString(); TextPool.Add(_e0);}}
	}

	public static DialogBubbleConfig DeserializeDialogBubbleConfig(ByteBuf _buf)
	{
		return new GameConfig.DialogBubbleConfig(_buf);
	}

	/// <summary>
	/// DialogBubbleTriggerType
	/// </summary>
	public readonly GameConfig.DialogBubbleTriggerType Id;
	 /// <summary>
	 /// MoodType
	 /// </summary>
	public readonly GameConfig.MoodType Mood;
	 /// <summary>
	 /// 是否使用icon
	 /// </summary>
	public readonly bool UseIcon;
	 /// <summary>
	 /// 随机使用文本池中的文本
	 /// </summary>
	public readonly System.Collections.Generic.List<string> TextPool;
   
   
	public const int __ID__ = 205450358;
	public override int GetTypeId() => __ID__;

	public void ResolveRef(Tables tables)
	{
	}

	public override string ToString()
	{
		return "{ "
		+ "id:" + Id + ","
		+ "mood:" + Mood + ","
		+ "useIcon:" + UseIcon + ","
		+ "textPool:" + Luban.StringUtil.CollectionToString(TextPool) + ","
		+ "}";
	}
}
}
