/*
 * Maps a value to its key. The variance lets broader converters substitute.
 */
namespace GameProto
{
    public delegate TKey ConvertDictionaryKey<out TKey, in TValue>(TValue val);
}
