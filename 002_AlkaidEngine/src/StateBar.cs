/*
 * Drives one pooled progress bar shown above an actor. Init spawns the prefab for a usage and
 * parents it under the state bar canvas, and PopUp resets the timers and sets the start and target
 * fill. UpdateProgress is ticked each frame: it animates the fill, then fades the bar out, then
 * shows one floating text. After the fade NeedRecycle turns true so the owner can release the bar,
 * and Clear returns the spawned object to the pool.
 */
using System;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StateBar : IMemory
{
    public bool NeedRecycle => _showFinished;
    
    private GameObject _root;
    private Image _progressBar;
    private CanvasGroup _canvasGroup;
    private Actor _actorOwner;
    private bool _showFinished;
    
    private float _targetProgress;
    private float _curProgress;
    
    private float _duration;
    private float _elapsedTime;
    
    private float _fadeOutDuration;
    private float _fadeOutElapsedTime;

    private int _deltaValue;

    private StateBarUsage _usage;
    
    public void Init(Actor actor, StateBarUsage usage)
    {
        _usage = usage;
        _root = ModuleLocator.GameObjectPool.SpawnGameObjectSync(GetPrefabByUsage(usage),
            null);
        _canvasGroup = _root.transform.GetComponent<CanvasGroup>();
        _progressBar = _root.transform.Find("m_imgProgress").GetComponent<Image>();
        _actorOwner = actor;
        _root.transform.SetParent(GameSystemLocator.StateBarSystem.StateBarRoot);
    }

    public void PopUp(int curValue, int deltaValue, int maxValue = 100, int durationTimes = 0)
    {
        _canvasGroup.alpha = 1;
        _showFinished = false;
        _elapsedTime = 0f;
        _fadeOutElapsedTime = 0f;
        _deltaValue = deltaValue;
        // The target is clamped to 0..maxValue: cur 40, delta 30, max 100 gives a start of 0.4 and
        // a target of 0.7, while cur 30, delta -50 clamps to 0.
        var targetValue = Math.Clamp(curValue + deltaValue, 0, maxValue);
        _targetProgress = (float)targetValue / maxValue;
        _curProgress = (float)curValue / maxValue;
        _progressBar.fillAmount = _curProgress;
        // Zero means the configured default is used; the value is in milliseconds, so 1500 becomes
        // a 1.5 second fill.
        if (durationTimes == 0)
        {
            durationTimes = (int)GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.BubbleDialogDuraTime;
        }
        _fadeOutDuration = GameSettings.StateBarFadeOutTime;
        _duration = durationTimes / 1000f;
    }

    public void SetPosition(Vector3 position)
    {
        _root.transform.position = position;
    }

    public void UpdateProgress()
    {
        if (_showFinished)
        {
            return;
        }
        
        // After the fill time, each call steps the fade instead. The floating text fires once, on
        // the frame alpha reaches zero, and from then on the early return above stops all work.
        if (_elapsedTime > _duration)
        {
            FadeOut();
            if (Mathf.Approximately(_canvasGroup.alpha, 0))
            {
                ShowFloatingText();
                _showFinished = true;
            }
            return;
        }

        _elapsedTime += GameTime.DeltaTime;
        var rate = _elapsedTime / _duration;
        // Mathf.Lerp clamps rate to 1, so overshooting on the last frame still lands exactly on
        // the target fill.
        _progressBar.fillAmount = Mathf.Lerp(_curProgress, _targetProgress, rate);
    }

    void FadeOut()
    {
        // Forcing exactly zero once the fade time has passed lets the Approximately check in
        // UpdateProgress succeed.
        if (_fadeOutElapsedTime > _fadeOutDuration)
        {
            _canvasGroup.alpha = 0;
            return;
        }

        _fadeOutElapsedTime += GameTime.DeltaTime;
        var rate = _fadeOutElapsedTime / _fadeOutDuration;
        _canvasGroup.alpha = Mathf.Lerp(1, 0, rate);
    }

    void ShowFloatingText()
    {
        // ToiletNeed has no case, so that bar finishes without any floating text.
        switch (_usage)
        {
            case StateBarUsage.Health:
               _actorOwner.ShowFloatingText(FloatingTextType.Hp, _deltaValue,SimulateDirector.CancelToken).Forget();
                break;
            case StateBarUsage.Mood:
                _actorOwner.ShowFloatingText(FloatingTextType.Mp, _deltaValue,SimulateDirector.CancelToken).Forget();
                break;
            case StateBarUsage.Stamina:
                _actorOwner.ShowFloatingText(FloatingTextType.Fatigue, _deltaValue,SimulateDirector.CancelToken).Forget();
                break;
        }
        
    }
    
    public void Clear()
    {
        ModuleLocator.GameObjectPool.Restore(_root);
        _root = null;
    }


    string GetPrefabByUsage(StateBarUsage usage)
    {
        switch (usage)
        {
            case StateBarUsage.Mood:
                return "UP_MoodBar";
            case StateBarUsage.Health:
                return "UP_HealthBar";
            case StateBarUsage.Stamina:
                return "UP_StaminaBar";
            case StateBarUsage.ToiletNeed:
                return "UP_ToiletNeedBar";
        }
        return string.Empty;
    }

}
