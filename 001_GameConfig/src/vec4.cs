/*
 * A value type holding four floats, read as X, Y, Z and W in that order from a ByteBuf; unlike the
 * bean classes, it has no type ID.
 */
namespace GameConfig
{

public partial struct vec4
{
    public vec4(Luban.ByteBuf _buf) 
    {
        X = _buf.ReadFloat();
        Y = _buf.ReadFloat();
        Z = _buf.ReadFloat();
        W = _buf.ReadFloat();
        
        
    }

    public static vec4 Deserializevec4(Luban.ByteBuf _buf)
    {
        return new vec4(_buf);
    }

    public readonly float X;
    public readonly float Y;
    public readonly float Z;
    public readonly float W;
   

    /// <summary>
    /// There are no references to resolve, so the method is empty.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        
        
        
        
        
    }

    /// <summary>
    /// For (0, 0, 1, 1) this prints { x:0,y:0,z:1,w:1,}, with the floats formatted in the current
    /// culture.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "x:" + X + ","
        + "y:" + Y + ","
        + "z:" + Z + ","
        + "w:" + W + ","
        + "}";
    }
}

}
