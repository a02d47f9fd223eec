/*
 * Holds strings by key and formats them with string.Format; AddRawString overwrites any earlier
 * text for a key.
 */
using System.Collections.Generic;

namespace AlkaidEngine
{
    /// <summary>
    /// The string table: text by key; an unknown key reads as the key itself.
    /// </summary>
    public class LocalizationModule
    {
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        public void AddRawString(string key, string text)
        {
            _strings[key] = text;
        }

        public string GetString(string key)
        {
            return _strings.TryGetValue(key, out string text) ? text : key;
        }

        public string GetString<T1>(string key, T1 arg1)
        {
            // The found text, or the key itself, is the format pattern: text "{0}/{1}" with 3 and
            // 5 gives "3/5", and a placeholder beyond the given arguments throws FormatException.
            return string.Format(GetString(key), arg1);
        }

        public string GetString<T1, T2>(string key, T1 arg1, T2 arg2)
        {
            return string.Format(GetString(key), arg1, arg2);
        }

        public string GetString<T1, T2, T3>(string key, T1 arg1, T2 arg2, T3 arg3)
        {
            return string.Format(GetString(key), arg1, arg2, arg3);
        }
    }
}
