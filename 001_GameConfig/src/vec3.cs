/*
 * A value type holding three floats, read as X, Y and Z in that order from a ByteBuf.
 */
namespace GameConfig
{

public partial struct vec3
{
    public vec3(Luban.ByteBuf _buf) 
    {
        X = _buf.ReadFloat();
        Y = _buf.ReadFloat();
        Z = _buf.ReadFloat();
        
        
        
    }

    public static vec3 Deserializevec3(Luban.ByteBuf _buf)
    {
        return new vec3(_buf);
    }

    public readonly float X;
    public readonly float Y;
    public readonly float Z;
   

    /// <summary>
    /// There are no references to resolve, so the method is empty.
    /// </summary>
    public void ResolveRef(Tables tables)
    {
        
        
        
        
    }

    /// <summary>
    /// For (1, 2, 3) this prints { x:1,y:2,z:3,}, with the floats formatted in the current culture.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "x:" + X + ","
        + "y:" + Y + ","
        + "z:" + Z + ","
        + "}";
    }
}

}
