/*
 * Reads one list of strings, CleanTextPool, from a Luban.ByteBuf. TextPoolTable holds the single
 * instance.
 */
namespace GameConfig
{
public sealed class TextPoolConfig : Luban.BeanBase
{
    public readonly System.Collections.Generic.List<string> CleanTextPool;
    public const int __ID__ = -1100637269;

    /// <summary>
    /// The list size is read first and capped by _buf.Size, then that many strings follow in order.
    /// A size of 0 gives an empty list.
    /// </summary>
    public TextPoolConfig(Luban.ByteBuf _buf)
    {
        {int n = System.Math.Min(_buf.ReadSize(), _buf.Size);CleanTextPool = new System.Collections.Generic.List<string>(n);for(var i = 0 ; i < n ; i++) { string _e_;  _e_ = _buf.ReadString(); CleanTextPool.Add(_e_);}}
    }

    public static TextPoolConfig DeserializeTextPoolConfig(Luban.ByteBuf _buf)
    {
        return new TextPoolConfig(_buf);
    }

    public override int GetTypeId() => __ID__;

    public  void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "CleanTextPool:" + Luban.StringUtil.CollectionToString(CleanTextPool) + ","
        + "}";
    }
}
}
