using System.Collections.Generic;
using AlkaidEngine;

/// <summary>
/// Red-dot (badge) store. Each string key holds either a flag or a point count; a key that was
/// never set reads as an unset flag.
/// </summary>
public class RedDotSystem : GameSystem
{
    private readonly Dictionary<string, RedNoteStateItem> _notifyItems = new Dictionary<string, RedNoteStateItem>();
    private readonly Dictionary<string, RedNoteKeyStruct> _keyConvertDic = new Dictionary<string, RedNoteKeyStruct>();

    /// <summary>
    /// The notify name followed by each parameter, joined by '_', e.g. "Mission_3_7".
    /// </summary>
    public static string GetKeyString(string notify, List<ulong> paramList)
    {
        if (paramList == null || paramList.Count == 0)
        {
            return notify;
        }

        return notify + "_" + string.Join("_", paramList);
    }

    public void SetKeyConvertDic(string key, RedNoteKeyStruct keyStruct)
    {
        _keyConvertDic[key] = keyStruct;
    }

    public RedNoteStateItem GetNotifyValueItem(string key)
    {
        if (!_notifyItems.TryGetValue(key, out var item))
        {
            item = new RedNoteStateItem();
            _notifyItems.Add(key, item);
        }

        return item;
    }

    public bool GetNotifyValue(string key)
    {
        return GetNotifyValueItem(key).GetRedNotePointNum() > 0;
    }

    public void SetNotifyValue(RedDotNotify notify, bool value)
    {
        SetNotifyKeyValue(notify.ToString(), value);
    }

    public void SetNotifyKeyValue(string key, bool value)
    {
        var item = GetNotifyValueItem(key);
        item.Type = RedStateType.Bool;
        item.PointNum = value ? 1 : 0;
    }

    public void SetNotifyKeyPointNum(string key, int pointNum)
    {
        var item = GetNotifyValueItem(key);
        item.Type = RedStateType.PointNum;
        item.PointNum = pointNum;
    }

    /// <summary>
    /// One key's state. A set flag counts as one point.
    /// </summary>
    public class RedNoteStateItem
    {
        public RedStateType Type;
        public int PointNum;

        public RedStateType GetRedNoteType()
        {
            return Type;
        }

        public int GetRedNotePointNum()
        {
            return PointNum;
        }
    }
}
