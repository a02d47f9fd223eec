/*
 * Reads OutHospitalBubbleTextConfig rows into a list only. With no dictionary, several rows may
 * share a MapID and TextType, and callers find rows by scanning DataList.
 */
using System.Collections.Generic;

namespace GameConfig
{
public class OutHospitalBubbleTextTable
{
    private readonly System.Collections.Generic.List<OutHospitalBubbleTextConfig> _dataList;
    
    public OutHospitalBubbleTextTable(Luban.ByteBuf _buf)
    {
        _dataList = new System.Collections.Generic.List<OutHospitalBubbleTextConfig>();
        
        for(int n = _buf.ReadSize() ; n > 0 ; --n)
        {
            OutHospitalBubbleTextConfig _v;
            _v = OutHospitalBubbleTextConfig.DeserializeOutHospitalBubbleTextConfig(_buf);
            _dataList.Add(_v);
        }
    }

    /// <summary>
    /// The list itself is returned, so any change made through it alters the table for every
    /// reader.
    /// </summary>
    public System.Collections.Generic.List<OutHospitalBubbleTextConfig> DataList => _dataList;

    public void ResolveRef(Tables tables)
    {
        foreach(var _v in _dataList)
        {
            _v.ResolveRef(tables);
        }
    }
}
}
