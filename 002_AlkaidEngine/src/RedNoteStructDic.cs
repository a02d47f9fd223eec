/*
 * Interns red-dot keys that are built from a notify name plus a list of numeric parameters.
 * TryGetKey scans the stored structs in order, looking for one with the same name and the same
 * parameters in the same order, and reuses its key. If none matches, it creates a new struct,
 * registers its key with the red-dot system's convert dictionary and stores it, so later calls
 * with equal input return the same string.
 */
using System.Collections.Generic;
using AlkaidEngine;

public class RedNoteStructDic
{
    private readonly List<RedNoteKeyStruct> _keyStructList = new List<RedNoteKeyStruct>();

    public string TryGetKey(string notify, List<ulong> paramList)
    {
        var keyString = string.Empty;
        var list = _keyStructList;
        for (int i = 0, cnt = list.Count; i < cnt; i++)
        {
            var redNoteKeyStruct = list[i];
            if (!redNoteKeyStruct.IsSame(notify, paramList))
            {
                continue;
            }

            keyString = redNoteKeyStruct.Key;
            break;
        }

        // An empty key here means the scan found no match.
        if (string.IsNullOrEmpty(keyString))
        {
            var keyStructItem = new RedNoteKeyStruct(notify, paramList);
            keyString = keyStructItem.Key;
            GameSystemLocator.RedDotSystem.SetKeyConvertDic(keyString, keyStructItem);
            list.Add(keyStructItem);
        }

        return keyString;
    }
}

public class RedNoteKeyStruct
{
    public string       Notify;
    public List<ulong>  ParamList;

    private string _key;

    public RedNoteKeyStruct(string notify, List<ulong> paramList)
    {
        Notify = notify;
        if (paramList != null)
        {
            // Copies the caller's list so that later changes to it cannot alter this struct's
            // identity.
            ParamList = new List<ulong>(paramList);
        }
        else
        {
            ParamList = new List<ulong>();
        }
    }

    public string Key
    {
        get
        {
            // The key is built on first read and then cached.
            if (string.IsNullOrEmpty(_key))
            {
                _key = RedDotSystem.GetKeyString(Notify, ParamList);
            }

            return _key;
        }
    }

    /// <summary>
    /// 是否相同的KeyStruct
    /// </summary>
    public bool IsSame(string notify, List<ulong> paramList)
    {
        if (notify != Notify)
        {
            return false;
        }

        var paramA   = paramList;
        var paramB   = this.ParamList;
        // A null list and an empty list both count as zero, so they match each other.
        var countA   = paramA?.Count ?? 0;
        var countB   = paramB?.Count ?? 0;
        if (countA != countB)
        {
            return false;
        }

        if (countA == 0)
        {
            return true;
        }

        // Order matters here: [1,2] does not match [2,1].
        for (var i = 0; i < countA; i++)
        {
            if (paramA[i] != paramB[i])
            {
                return false;
            }
        }

        return true;
    }
}
