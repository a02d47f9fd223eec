/*
 * Defines pooled pollutant agents, each owning one pooled scene object and a litter count.
 * LitterContainerAgent caps its count at TrashGrade3, hands back any surplus and swaps its small,
 * middle and big child visuals by grade. VomitContainerAgent spawns a named prefab and can release
 * itself to the pool on a timer. Clear returns the scene object to the game object pool.
 */
using System;
using AlkaidEngine;
using UnityEngine;

public class LitterContainerAgent : PollutantAgent
{
    private GameObject _smallLitterObj;
    private GameObject _middleLitterObj;
    private GameObject _bigLitterObj;

    private bool _smallVisible = true;
    private bool _middleVisible = true;
    private bool _bigVisible = true;

    /// <summary>
    /// Capacity equals the top grade, so a full container shows the big pile.
    /// </summary>
    private readonly int _capacity = GameSettings.TrashGrade3;

    public void Init(Vector3 spawnPos)
    {
        _litterObj = ModuleLocator.GameObjectPool.SpawnGameObjectSync(GameSettings.LitterPreafab);
        _litterObj.transform.position = spawnPos;
        _smallLitterObj = _litterObj.transform.Find("@small").gameObject;
        _middleLitterObj = _litterObj.transform.Find("@middle").gameObject;
        _bigLitterObj = _litterObj.transform.Find("@big").gameObject;
    }

    public override int AddLitter(int litterCount)
    {
        _count += litterCount;
        UpdateLitterVisibleState();
        // Visuals update before clamping, and a count above TrashGrade3 matches no grade, so the
        // previous visual stays. The return is negative while room remains. For example, capacity
        // 10, count 7 and adding 5 gives 12, returns 2 and stores 10.
        var left = _count - _capacity;
        _count = Math.Min(_capacity, _count);
        return left;
    }

    public override void RemoveLitter(int litterCount)
    {
        _count -= litterCount;
        _count = Math.Max(_count, 0);
        UpdateLitterVisibleState();
    }

    public override void Clear()
    {
        base.Clear();
        // All three children are reactivated before the object returns to the pool, matching the
        // cached flags, which start as true.
        SetLitterVisible(true, true, true);
        ModuleLocator.GameObjectPool.Restore(_litterObj);
        _litterObj = null;
        _smallLitterObj = null;
        _middleLitterObj = null;
        _bigLitterObj = null;
        _count = 0;
    }

    private void SetLitterVisible(bool smallVisible, bool middleVisible, bool bigVisible)
    {
        _smallLitterObj.SetActive(smallVisible, ref _smallVisible);
        _middleLitterObj.SetActive(middleVisible, ref _middleVisible);
        _bigLitterObj.SetActive(bigVisible, ref _bigVisible);
    }

    private void UpdateLitterVisibleState()
    {
        if (_count <= GameSettings.TrashGrade1)
        {
            SetLitterVisible(true, false, false);
        }
        else if (_count <= GameSettings.TrashGrade2)
        {
            SetLitterVisible(false, true, false);
        }
        else if (_count <= GameSettings.TrashGrade3)
        {
            SetLitterVisible(false, false, true);
        }
    }
}

public class PollutantAgent : IMemory
{
    protected GameObject _litterObj;
    protected int _count;

    public int GetLitterCount()
    {
        return _count;
    }

    public Vector3 GetPosition()
    {
        return _litterObj.transform.position;
    }

    public virtual int AddLitter(int litterCount)
    {
        // The base version replaces the count instead of adding to it, and reports no surplus.
        _count = litterCount;
        return 0;
    }

    public virtual void RemoveLitter(int litterCount)
    {
    }

    public virtual void Clear()
    {
    }
}


#region 呕吐物/血管

public class VomitContainerAgent : PollutantAgent
{
    private int _destroyTimerId;

    public void Init(Vector3 spawnPos, string fileName, bool autoDestroy)
    {
        _litterObj = ModuleLocator.GameObjectPool.SpawnGameObjectSync(fileName);
        _litterObj.transform.position = spawnPos;
       
        if (autoDestroy)
        {
            // Registers a timer that calls AutoRelease, passing 3 seconds. The id is kept so
            // OnDestroy can remove it.
            _destroyTimerId = ModuleLocator.Timer.AddTimer(AutoRelease, 3f, false, false);
        }
    }

    public override void Clear()
    {
        //归还
        base.Clear();
        ModuleLocator.GameObjectPool.Restore(_litterObj);
        _litterObj = null;
    }

    public void OnDestroy()
    {
        ModuleLocator.Timer.RemoveTimer(_destroyTimerId);
        MemoryPool.Release(this);
    }

    /// <summary>
    /// Releases this agent to the pool and tells the clean dispatch system to drop it.
    /// </summary>
    private void AutoRelease(params object[] args)
    {
        MemoryPool.Release(this);
        GameSystemLocator.CleanDispatchSystem.RemoveAutoReleaseVomit(this);
    }
}
#endregion
