/*
 * Result codes from deserialization. OK is zero, so it is the default.
 */
namespace Luban
{
    public enum EDeserializeError
    {
        OK,             // 反序列化正常
        NOT_ENOUGH,     // 可读数据不够
        EXCEED_SIZE,    // 超过允许的最大数据长度
    }
}
