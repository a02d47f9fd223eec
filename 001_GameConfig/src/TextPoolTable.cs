/*
 * Wraps the one TextPoolConfig record in a buffer and exposes its string list directly.
 */
namespace GameConfig
{
public class TextPoolTable
{
    private readonly TextPoolConfig _data;
    
    public TextPoolTable(Luban.ByteBuf _buf)
    {
        // The table must hold exactly one record. Any other leading size throws
        // SerializationException before the record is read.
        if (_buf.ReadSize() != 1) throw new Luban.SerializationException("table mode=one, but size != 1");
        _data = TextPoolConfig.DeserializeTextPoolConfig(_buf);
    }

    public System.Collections.Generic.List<string> CleanTextPool => _data.CleanTextPool;
    
    public  void ResolveRef(Tables tables)
    {
        _data.ResolveRef(tables);
    } 
}
}
