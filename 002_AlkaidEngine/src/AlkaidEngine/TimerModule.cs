using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlkaidEngine
{
    /// <summary>
    /// Timers on the frame clock: a callback after a number of seconds, once or repeatedly, on scaled
    /// game time (stands still while Time.timeScale is 0) or on unscaled time.
    /// </summary>
    public class TimerModule
    {
        private class Timer
        {
            public int Id;
            public Action<object[]> Callback;
            public float Interval;
            public float LeftTime;
            public bool IsLoop;
            public bool IsUnscaled;
            public object[] Args;
            public bool Removed;
        }

        private readonly List<Timer> _timers = new List<Timer>();
        private int _lastId;

        public int AddTimer(Action<object[]> callback, float time, bool isLoop = false, bool isUnscaled = false,
            params object[] args)
        {
            _timers.Add(new Timer
            {
                Id = ++_lastId, Callback = callback, Interval = time, LeftTime = time, IsLoop = isLoop,
                IsUnscaled = isUnscaled, Args = args,
            });
            return _lastId;
        }

        public void RemoveTimer(int id)
        {
            Timer timer = _timers.Find(t => t.Id == id);
            if (timer != null)
            {
                timer.Removed = true;
                _timers.Remove(timer);
            }
        }

        public void RemoveAllTimer()
        {
            foreach (Timer timer in _timers)
            {
                timer.Removed = true;
            }
            _timers.Clear();
        }

        /// <summary>
        /// Seconds until the timer next fires; 0 for an unknown id.
        /// </summary>
        public float GetLeftTime(int id)
        {
            Timer timer = _timers.Find(t => t.Id == id);
            return timer == null ? 0 : timer.LeftTime;
        }

        /// <summary>
        /// Called once a frame. A timer fires at most once a frame.
        /// </summary>
        internal void Update()
        {
            foreach (Timer timer in _timers.ToArray())
            {
                if (timer.Removed)
                {
                    continue;
                }
                timer.LeftTime -= timer.IsUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (timer.LeftTime > 0)
                {
                    continue;
                }
                if (timer.IsLoop)
                {
                    timer.LeftTime += timer.Interval;
                }
                else
                {
                    RemoveTimer(timer.Id);
                }
                timer.Callback(timer.Args);
            }
        }
    }
}
