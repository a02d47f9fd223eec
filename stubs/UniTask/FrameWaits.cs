// Stand-in for UniTask's player-loop runner: every timed or frame wait is a TaskCompletionSource that one ticker,
// registered once with UnityEngine.EngineLoop, steps each frame. The frame a wait is made in does not count.
// A scaled wait adds Time.deltaTime (so it stands still while Time.timeScale is 0), an unscaled one
// Time.unscaledDeltaTime. A cancelled token is seen at the next tick and ends the wait as cancelled.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    internal static class FrameWaits
    {
        private sealed class Wait
        {
            public readonly TaskCompletionSource<bool> Source = new TaskCompletionSource<bool>();
            public CancellationToken Token;
            public int StartFrame;
            public int Frames = -1;
            public double Seconds;
            public double Elapsed;
            public bool IgnoreTimeScale;
        }

        private static List<Wait> _waits = new List<Wait>();
        private static bool _registered;

        public static UniTask Frames(int frames, CancellationToken token)
        {
            return Add(new Wait { Frames = frames, Token = token });
        }

        public static UniTask Seconds(double seconds, bool ignoreTimeScale, CancellationToken token)
        {
            return Add(new Wait { Seconds = seconds, IgnoreTimeScale = ignoreTimeScale, Token = token });
        }

        private static UniTask Add(Wait wait)
        {
            if (wait.Token.IsCancellationRequested)
            {
                return new UniTask(Task.FromCanceled(wait.Token));
            }
            if (!_registered)
            {
                _registered = true;
                EngineLoop.AddTicker(Tick);
            }
            wait.StartFrame = EngineLoop.FrameCount;
            _waits.Add(wait);
            return new UniTask(wait.Source.Task);
        }

        private static void Tick()
        {
            // Continuations run inline here and may start new waits: those go to a fresh list and are first
            // stepped in the next frame.
            List<Wait> due = _waits;
            _waits = new List<Wait>();
            List<Wait> pending = new List<Wait>();
            foreach (Wait wait in due)
            {
                if (!Step(wait))
                {
                    pending.Add(wait);
                }
            }
            pending.AddRange(_waits);
            _waits = pending;
        }

        private static bool Step(Wait wait)
        {
            if (wait.Token.IsCancellationRequested)
            {
                wait.Source.TrySetCanceled(wait.Token);
                return true;
            }
            if (EngineLoop.FrameCount == wait.StartFrame)
            {
                return false;
            }
            bool done;
            if (wait.Frames >= 0)
            {
                done = EngineLoop.FrameCount - wait.StartFrame >= wait.Frames;
            }
            else
            {
                wait.Elapsed += wait.IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                done = wait.Elapsed >= wait.Seconds;
            }
            if (done)
            {
                wait.Source.TrySetResult(true);
            }
            return done;
        }
    }
}
