/*
 * Ties an owner red-dot key to a list of child keys and recomputes the owner's state from those
 * children through the red-dot system. All keys are kept as strings. The enum-based constructor
 * converts each notify value with ToString. The string constructor leaves ChildList null until
 * AddChild creates it, so CheckChildRedNote needs at least one AddChild call first.
 */
using System.Collections.Generic;
using AlkaidEngine;

public class RedDotChecker
{
    public string OwnerStr;
    public List<string> ChildList { get; private set; }

    public RedDotChecker(RedDotNotify ower, List<RedDotNotify> childList)
    {
        OwnerStr = ower.ToString();
        ChildList = new List<string>();
        for (int i = 0; i < childList.Count; i++)
        {
            var redNoteKey = childList[i];
            ChildList.Add(redNoteKey.ToString());
        }
    }

    public RedDotChecker(string paramKey)
    {
        OwnerStr = paramKey;
    }

    /// <summary>
    /// Returns false for a key that is already present, so each child is counted only once.
    /// </summary>
    public bool AddChild(string childKey)
    {
        if (ChildList == null)
        {
            ChildList = new List<string>();
        }

        if (ChildList.Contains(childKey))
        {
            return false;
        }

        ChildList.Add(childKey);
        return true;
    }

    public void CheckChildRedNote()
    {
        var redDotSystem = GameSystemLocator.RedDotSystem;
        var redNoteStateItem = redDotSystem.GetNotifyValueItem(OwnerStr);
        var hasChildRedNote = false;
        var childRedNoteKeyNum = 0;
        // A bool child adds one when it is set, and a numeric child adds its point number. For
        // example, one set bool child plus a child with 3 points gives a count of 4.
        for (int i = 0, cnt = this.ChildList.Count; i < cnt; i++)
        {
            var childKeyStr = ChildList[i];
            var childKeyItem = redDotSystem.GetNotifyValueItem(childKeyStr);
            if (childKeyItem.GetRedNoteType() == RedStateType.Bool)
            {
                if (redDotSystem.GetNotifyValue(childKeyStr))
                {
                    hasChildRedNote = true;
                    childRedNoteKeyNum++;
                }
            }
            else
            {
                childRedNoteKeyNum += childKeyItem.GetRedNotePointNum();
            }
        }

        // A bool owner turns true only if some bool child is set, and numeric children's points
        // never affect it.
        if (redNoteStateItem.GetRedNoteType() == RedStateType.Bool)
        {
            redDotSystem.SetNotifyKeyValue(OwnerStr, hasChildRedNote);
        }
        else
        {
            redDotSystem.SetNotifyKeyPointNum(OwnerStr, childRedNoteKeyNum);
        }
    }
}
