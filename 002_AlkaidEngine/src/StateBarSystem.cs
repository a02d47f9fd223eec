/*
 * Owns one StateBarDirector per actor UID, created on the first popup while the world is in game
 * and ticked every update. Directors are released when their patient leaves or when the map is
 * about to change. The shared canvas group that parents all bars is hidden while a new level is
 * being built.
 */
using System.Collections.Generic;
using AlkaidEngine;
using UnityEngine;

[Update]
public class StateBarSystem : GameSystem
{
    CanvasGroup _canvasGroup;
    /// <summary>
    /// Bars parent their spawned objects here, so changing this canvas group's alpha hides or shows
    /// every bar.
    /// </summary>
    public Transform StateBarRoot => _canvasGroup.transform;

    public override void Init()
    {
        _canvasGroup = GameObject.FindWithTag("StateBarCanvas").GetComponent<CanvasGroup>();
        GameEvent.AddEventListener<Patient>(PatientEvent.OnPatientLeave, OnPatientLeave);
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
        GameEvent.AddEventListener(HospitalEvent.BuildNewLevelBegin, OnBuildNewLevelBegin);
        GameEvent.AddEventListener(HospitalEvent.BuildNewLevelComplete, OnBuildNewLevelComplete);
    }

    private Dictionary<int, StateBarDirector> _stateBarDic = new Dictionary<int, StateBarDirector>();
    public void PopupStateBar(Actor actor, StateBarUsage usage, int curValue, int deltaValue, int maxValue = 100, int durationTimes = 0)
    {
        // Outside the in-game state, popups are dropped and no director is created.
        if (GameBase.Singleton<SimulateDirector>.Instance.WorldState != SimulateWorldState.InGame)
        {
            return;
        }
        if (!_stateBarDic.TryGetValue(actor.UID, out var stateBar))
        {
            stateBar = MemoryPool.Acquire<StateBarDirector>();
            stateBar.Init(actor);
            _stateBarDic.Add(actor.UID, stateBar);
        }
        stateBar.PopupStateBar(usage, curValue, deltaValue, maxValue, durationTimes);
    }

    public override void OnUpdate()
    {
        foreach (var stateBar in _stateBarDic.Values)
        {
            stateBar.OnUpdate();
        }
    }

    void OnPatientLeave(Patient patient)
    {
        if (_stateBarDic.TryGetValue(patient.UID, out var stateBar))
        {
            MemoryPool.Release(stateBar);
            _stateBarDic.Remove(patient.UID);
        }
    }
    
    void OnWillChangeMap(int mapID)
    {
        // Directors are released during enumeration without changing the dictionary, and the
        // dictionary is cleared only afterwards, so the loop stays valid.
        foreach (var stateBar in _stateBarDic.Values)
        {
            MemoryPool.Release(stateBar);
        }
        _stateBarDic.Clear();
    }

    void OnCameraMoveInFarLayer(bool isFarLayer)
    {
        if (isFarLayer)
        {
            _canvasGroup.alpha = 0f;
        }
        else
        {
            _canvasGroup.alpha = 1f;
        }
    }

    private void OnBuildNewLevelBegin()
    {
        _canvasGroup.alpha = 0f;
    }

    private void OnBuildNewLevelComplete()
    {
        _canvasGroup.alpha = 1f;
    }
}
