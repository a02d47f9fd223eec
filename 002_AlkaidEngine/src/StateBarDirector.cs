/*
 * Keeps at most one StateBar per usage for a single actor. Each bar is acquired lazily from
 * MemoryPool on its first popup and reused for later popups until it finishes. OnUpdate places
 * each live bar beside the actor and ticks it. It then releases bars that report NeedRecycle, or
 * every bar once the actor's root transform is gone. Clear releases all bars at once.
 */
using AlkaidEngine;
using UnityEngine;

public class StateBarDirector : IMemory
{
    private StateBar _healthBar;
    private StateBar _moodBar;
    private StateBar _staminaBar;
    private StateBar _toiletNeedBar;
    private Actor _owner;
    private int _updatedCount;
    
    
    public void Init(Actor owner) 
    {
        _owner = owner;
    } 
    
    public void PopupStateBar(StateBarUsage usage, int value, int deltaValue, int maxValue = 100, int durationTimes = 0)
    {
        GetOrCreateStateBar(usage).PopUp(value, deltaValue, maxValue, durationTimes);
    }

    StateBar GetOrCreateStateBar(StateBarUsage usage)
    {
        switch (usage)
        {
            case StateBarUsage.Mood:
                if (_moodBar == null)
                {
                    _moodBar = MemoryPool.Acquire<StateBar>();
                    _moodBar.Init(_owner, usage);
                }
                return _moodBar;
            
            case StateBarUsage.Health:
                if (_healthBar == null)
                {
                    _healthBar = MemoryPool.Acquire<StateBar>();
                    _healthBar.Init(_owner, usage);
                }
                return _healthBar;
            
            case StateBarUsage.Stamina:
                if (_staminaBar == null)
                {
                    _staminaBar = MemoryPool.Acquire<StateBar>();
                    _staminaBar.Init(_owner, usage);
                }
                return _staminaBar;
            
            case StateBarUsage.ToiletNeed:
                if (_toiletNeedBar == null)
                {
                    _toiletNeedBar = MemoryPool.Acquire<StateBar>();
                    _toiletNeedBar.Init(_owner, usage);
                }
                return _toiletNeedBar;
        }

        return null;
    }
    
    public void OnUpdate()
    {
        // Reset each frame so that only non-null bars claim a slot in the row.
        _updatedCount = 0;
        UpdateStateBar(_healthBar);
        UpdateStateBar(_moodBar);
        UpdateStateBar(_staminaBar);
        UpdateStateBar(_toiletNeedBar);
        TryRecycleStateBar();
    }

    public void UpdateStateBar(StateBar stateBar)
    {
        // A null root transform means the actor is gone; the bar is skipped here and released in
        // TryRecycleStateBar.
        if (stateBar == null || _owner.RootTransform==null)
        {
            return;
        }
        var pos = _owner.RootTransform.position;
        // Bars are packed to the right of the actor: with only mood and stamina alive, mood sits
        // 0.5 units along x and stamina 0.75.
        pos.x += 0.5f + 0.25f * _updatedCount;
        stateBar.SetPosition(pos);
        stateBar.UpdateProgress();
        _updatedCount++;
    }
    
    public void Clear()
    {
        ForceRecycleStateBar();
    }

    void TryRecycleStateBar()
    {
        TryRelease(ref _healthBar);
        TryRelease(ref _moodBar);
        TryRelease(ref _staminaBar);
        TryRelease(ref _toiletNeedBar);
    }

    void TryRelease(ref StateBar stateBar)
    {
        // 如果Actor都销毁了，就强制回收
        if (_owner.RootTransform==null)
        {
            ForceRecycleStateBar(ref stateBar);
            return;
        }
        
        // Finished bars are released and the field is nulled through ref, so the next popup of
        // that usage acquires a fresh bar.
        if (stateBar!=null && stateBar.NeedRecycle)
        {
            MemoryPool.Release(stateBar);
            stateBar = null;
        }
    }

    void ForceRecycleStateBar()
    {
        ForceRecycleStateBar(ref _healthBar);
        ForceRecycleStateBar(ref _moodBar);
        ForceRecycleStateBar(ref _staminaBar);
        ForceRecycleStateBar(ref _toiletNeedBar);
    }
    
    /// <summary>
    /// Takes the field by ref so the director's own slot is nulled, not just a local copy.
    /// </summary>
    void ForceRecycleStateBar(ref StateBar stateBar)
    {
        if (stateBar!=null)
        {
            MemoryPool.Release(stateBar);
            stateBar = null;
        }
    }
}
