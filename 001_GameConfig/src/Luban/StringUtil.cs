/*
 * Formats objects and collections as debug strings. ToStr lists public fields and then public
 * properties through reflection, as "name = value," pairs. The collection helpers wrap string.Join
 * output in brackets, or write dictionaries in braces.
 */
using System.Collections.Generic;

namespace Luban
{
public static class StringUtil
{
    public static string ToStr(object o)
    {
        return ToStr(o, new System.Text.StringBuilder());
    }

    public static string ToStr(object o, System.Text.StringBuilder sb)
    {
        // GetFields also returns public static fields, so a constant such as __ID__ appears in the
        // output too.
        foreach (var field in o.GetType().GetFields())
        {
            sb.Append(string.Format("{0} = {1},", field.Name, field.GetValue(o)));
        }
        foreach (var property in o.GetType().GetProperties())
        {
            sb.Append(string.Format("{0} = {1},", property.Name, property.GetValue(o)));
        }
        return sb.ToString();
    }

    public static string ArrayToString<T>(T[] arr)
    {
        return "[" + string.Join(",", arr) + "]";
    }

    public static string CollectionToString<T>(IEnumerable<T> arr)
    {
        return "[" + string.Join(",", arr) + "]";
    }

    public static string CollectionToString<TK, TV>(IDictionary<TK, TV> dic)
    {
        // Dictionaries come out as {1:a,2:b,} with a trailing comma; 123 is only the builder's
        // starting capacity.
        var sb = new System.Text.StringBuilder(123);
        sb.Append('{');
        foreach (var e in dic)
        {
            sb.Append(e.Key).Append(':');
            sb.Append(e.Value).Append(',');
        }
        sb.Append('}');
        return sb.ToString();
    }
}
}
