/*
 * Reads a two-float value from a Luban.ByteBuf, X then Y, into a readonly struct that, unlike the
 * beans, has no type id.
 */
namespace GameConfig
{
public struct vec2
{
    public readonly float X;
    public readonly float Y;

    public vec2(Luban.ByteBuf _buf)
    {
        X = _buf.ReadFloat();
        Y = _buf.ReadFloat();
    }

    public static vec2 Deserializevec2(Luban.ByteBuf _buf)
    {
        return new vec2(_buf);
    }

    public  void ResolveRef(Tables tables)
    {
    }

    public override string ToString()
    {
        return "{ "
        + "x:" + X + ","
        + "y:" + Y + ","
        + "}";
    }
}
}
