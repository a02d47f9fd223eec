/*
 * Shows pop-up buttons for triggered cycle events, drawing each from a pool of five child buttons.
 * A triggered event takes the first free button, binds its click to that event's config, sets its
 * icon and slides it in. Clicking returns the button to the pool and opens either the
 * skill-training view or the event-detail view. Each button must lose its click listeners before
 * reuse, and game start returns every in-use button to the pool.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;
using UnityEngine.UI;

    public class CycleEventPopButtonWidget : UIWidget
    {
        /// <summary>
        /// Buttons that are free to show; a button leaves this list for _btnUsed when shown and
        /// comes back when clicked or at game start.
        /// </summary>
        private List<Button> _btnPools = new(5);
        private List<Button> _btnUsed = new(5);
        
        public override void BindScriptComponent()
        {
            for (int i = 0; i < 5; i++)
            {
                // Expects children named CycleEventGo0 to CycleEventGo4; the parent object of each
                // button is what gets shown and hidden.
                _btnPools.Add(FindChildComponent<Button>($"CycleEventGo{i}/m_btnClick"));
            }

            for (int i = 0; i < _btnPools.Count; i++)
            {
                _btnPools[i].transform.parent.gameObject.SetActive(false);
            }
        }

        public override void OnRefresh()
        {
        }

        public override void RegisterEvent()
        {
            AddUIEvent<GameConfig.CycleEventConfig>(ADEvent.CycleEventTriggered, OnCycleEventTriggered);
            AddUIEvent(HospitalEvent.OnGameStart, OnGameStart);
        }

        private void OnCycleEventTriggered(CycleEventConfig cycleEventConfig)
        {
            // With all five buttons in use, the new event gets no button and is dropped.
            if (_btnPools.Count == 0)
            {
                Log.Info("maybe there are more than 5 cycle events triggered in simultaneous, please check it");
                return;
            }

            var btn = _btnPools[0];
            _btnPools.RemoveAt(0);
            // Moving the parent last places the newest event's button after the others among its
            // siblings.
            btn.transform.parent.SetAsLastSibling();
            btn.transform.parent.gameObject.SetActive(true);
            // The closure captures this event's config; the listener stays until the button is
            // clicked or the game restarts.
            btn.onClick.AddListener(() =>
            {
                OnBtnCycleEventClick(btn, cycleEventConfig);
            });
            btn.image.SetSprite(cycleEventConfig.PopButtonIcon, false);
            
            _btnUsed.Add(btn);
            MoveInAnimation(btn,cycleEventConfig,SimulateDirector.CancelToken).Forget();
        }

        private void OnGameStart()
        {
           for(int i = 0; i < _btnUsed.Count; i++)
           {
               _btnUsed[i].onClick.RemoveAllListeners();
               _btnUsed[i].transform.parent.gameObject.SetActive(false);
               _btnPools.Add(_btnUsed[i]);
           }
           _btnUsed.Clear();
        }
        
        private void OnBtnCycleEventClick(Button eventFrom,CycleEventConfig cycleEventConfig)
        {
            // Listeners are cleared before pooling, since a reused button would otherwise also
            // fire the earlier event's config.
            eventFrom.onClick.RemoveAllListeners();
            _btnPools.Add(eventFrom);
            _btnUsed.Remove(eventFrom);
            eventFrom.transform.parent.gameObject.SetActive(false);
            // Development projects open the training view; every other function type opens the
            // detail view.
            if(cycleEventConfig.FunctionType == CycleEventFunction.DevelopmentProject)
                ModuleLocator.UI.ShowUI<CycleSkillTrainView>(cycleEventConfig);
            else
                ModuleLocator.UI.ShowUI<CycleEventDetailView>(cycleEventConfig);
        }

        private async UniTask  MoveInAnimation(Button button,CycleEventConfig cycleEventConfig,CancellationToken clt)
        {
            // Slides from x 200 to 0 over 0.5 seconds of game time: at 0.25 seconds t is 0.5 and x
            // is 100; Lerp clamps t at 1, so the last frame lands on 0.
            button.transform.localPosition = new Vector3(200, 0, 0);
            var startPos = button.transform.localPosition;
            var targetPos = new Vector3(0, 0, 0);
            var accumulatedtime = 0f;
            while (accumulatedtime < 0.5f)
            {
                accumulatedtime += GameTime.DeltaTime;
                button.transform.localPosition = Vector3.Lerp(startPos,targetPos,accumulatedtime / 0.5f);
                await UniTask.Yield(clt);
            }
            
            // Cancelling the token stops the loop at a yield, so the report and guide only follow
            // a finished slide-in.
            BIReporter.OnEvent_circle_event_popup(cycleEventConfig.FunctionType);
            TryToStartGuide(button,cycleEventConfig);
        }

        private void TryToStartGuide(Button button,CycleEventConfig cycleEventConfig)
        {
            // A guide event fires only for subsidies and development projects whose guide is not
            // yet completed; other types do nothing.
            switch (cycleEventConfig.FunctionType)
            {
                case CycleEventFunction.GovernmentSubsidies:
                    if (!GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.GovernmentSubsidy))
                    {
                        GameEvent.Send(HospitalEvent.OnGovernmentSubsidies, button.gameObject);
                    }
                    break;
                
                case CycleEventFunction.DevelopmentProject:
                    if (!GameSystemLocator.GuideSystem.IsGuideCompleted(GuideModuleType.StaffDevelopment))
                    {
                        GameEvent.Send(HospitalEvent.StaffDevelopment, button.gameObject);
                    }
                    break;
            }
        }
    }
