/*
 * Runs a strong guide as an ordered list of steps. StartGuide takes input away and enters the
 * first step that cannot be skipped; each CompleteCurGuideStep exits that step and enters the next
 * one that cannot be skipped. Running past the end calls ModuleComplete, which records the guide
 * through GuideSystem, returns control and reports how long it took.
 */
using System.Collections.Generic;
using AlkaidEngine;
using UnityEngine;

public abstract class StrongGuideModule
{
    //这两个变量都是服务于完成步骤的功能
    protected int _curStepIndex;
    protected bool _completed ;

    private long _guideStartTime;
    /// <summary>
    /// Subclasses fill this in their constructors; the index in _curStepIndex always points into it
    /// while a step is running.
    /// </summary>
    protected List<GuideStep> _guideSteps = new List<GuideStep>();

    public GuideModuleType ModuleType;
    protected int MapID;

    public abstract bool IsPrepare();

    public virtual bool CanCompleteDirectly()
    {
        return false;
    }
    /// <summary>
    /// When every step can be skipped, or there are no steps, the module completes at once after
    /// LoseControl has been sent, and ModuleComplete sends RegainControl.
    /// </summary>
    public void StartGuide()
    {
        BIReporter.OnEvent_guide_begin((int)ModuleType);
        _guideStartTime = TimeUtil.GetCurrentTimestampInMilliseconds();
        GameEvent.Send(AppEvent.LoseControl);
        for (int i = 0; i < _guideSteps.Count; i++)
        {
            if (!_guideSteps[i].CanSkip())
            {
                _curStepIndex = i;
                _guideSteps[i].OnEnter();
                return;
            }
        }
        ModuleComplete();
    }

    /// <summary>
    /// Exits the current step before choosing the next, so the exit of one step always runs before
    /// the next step enters.
    /// </summary>
    public void CompleteCurGuideStep()
    {
        // Once the module has completed, further calls are ignored.
        if (_completed)
        {
            return;
        }
        _guideSteps[_curStepIndex].OnExit();
        _curStepIndex++;
        if (_curStepIndex >= _guideSteps.Count)
        {
            ModuleComplete();
            return;
        }

        for (int i = _curStepIndex; i < _guideSteps.Count; i++)
        {
            if (!_guideSteps[i].CanSkip())
            {
                _curStepIndex = i;
                _guideSteps[_curStepIndex].OnEnter();
                return;
            }
        }
        ModuleComplete();
    }

    /// <summary>
    /// GuideSystem is notified first, so the completion is saved and the active slot cleared before
    /// control returns to the player.
    /// </summary>
    public virtual void ModuleComplete()
    {
        GameSystemLocator.GuideSystem.OnGuideModuleComplete(ModuleType);
        _completed = true;
        GameEvent.Send(AppEvent.RegainControl);
        BIReporter.OnEvent_complete_guide( (int)ModuleType, TimeUtil.GetCurrentTimestampInMilliseconds()-_guideStartTime);
    }
}
