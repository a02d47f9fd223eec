// Stand-in for Unity's player loop (this entry exists only in the stand-in): a single-threaded frame loop on a
// simulated clock of fixed 1/30 s steps, its SynchronizationContext, and Unity's Time.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameStep = 1f / 30f;

        // Awoken components that declare at least one message, in the order they woke.
        internal static readonly List<Component> Live = new List<Component>();
        internal static readonly LoopContext Context = new LoopContext();
        private static readonly List<Action> s_tickers = new List<Action>();

        public static bool QuitRequested { get; internal set; }

        public static int FrameCount { get; private set; }

        public static void Install()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        // Stops early once the game has quit.
        public static void RunSeconds(float seconds)
        {
            RunUntil(() => QuitRequested, seconds);
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            int frames = (int)Math.Ceiling(maxSeconds / FrameStep - 1e-3);
            for (int i = 0; i < frames && !done() && !QuitRequested; i++)
            {
                Frame();
            }
            return done();
        }

        public static void AddTicker(Action tick)
        {
            s_tickers.Add(tick);
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (Component c in Live.ToArray())
            {
                if (!c.destroyed)
                {
                    c.Send(c.Messages.OnApplicationPause, paused);
                }
            }
        }

        // A user's tap (the player's click command, the tests): clicks the Button, or flips the Toggle, of an object
        // that shows; one that does not show (its view hidden or closed) can't be tapped.
        public static void Click(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                throw new InvalidOperationException(go.name + " is not active");
            }
            UI.Toggle toggle = go.GetComponent<UI.Toggle>();
            if (toggle != null)
            {
                toggle.isOn = !toggle.isOn;
                return;
            }
            UI.Button button = go.GetComponent<UI.Button>();
            if (button == null || !button.enabled || !button.interactable)
            {
                throw new InvalidOperationException(go.name + " has no button that can be clicked");
            }
            button.onClick.Invoke();
        }

        // A user's typing into the TMP_InputField of an object that shows.
        public static void Type(GameObject go, string text)
        {
            if (!go.activeInHierarchy)
            {
                throw new InvalidOperationException(go.name + " is not active");
            }
            TMPro.TMP_InputField input = go.GetComponent<TMPro.TMP_InputField>();
            input.text = text;
            input.onEndEdit.Invoke(text);
        }

        internal static void SendApplicationQuit()
        {
            foreach (Component c in Live.ToArray())
            {
                if (!c.destroyed)
                {
                    c.Send(c.Messages.OnApplicationQuit);
                }
            }
        }

        private static void Frame()
        {
            Install();
            FrameCount++;
            Time.Advance();
            for (int i = 0; i < Live.Count; i++)
            {
                Component c = Live[i];
                if (!c.started && Running(c))
                {
                    c.started = true;
                    c.Send(c.Messages.Start);
                }
            }
            for (int i = 0; i < Live.Count; i++)
            {
                Component c = Live[i];
                if (c.started && Running(c))
                {
                    c.Send(c.Messages.Update);
                }
            }
            for (int i = 0; i < Live.Count; i++)
            {
                Component c = Live[i];
                if (c.started && Running(c))
                {
                    c.Send(c.Messages.LateUpdate);
                }
            }
            Physics.SendTriggerMessages();
            Context.RunPosted();
            for (int i = 0; i < s_tickers.Count; i++)
            {
                try
                {
                    s_tickers[i]();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Object.DestroyPending();
            Live.RemoveAll(c => c.destroyed);
        }

        private static bool Running(Component c)
        {
            return !c.destroyed && c.go.active && c.IsEnabled;
        }
    }

    // Post queues the callback for the loop's next continuation phase; Send runs it at once.
    internal sealed class LoopContext : SynchronizationContext
    {
        private readonly object _lock = new object();
        private List<(SendOrPostCallback callback, object state)> _queue = new List<(SendOrPostCallback, object)>();
        private List<(SendOrPostCallback callback, object state)> _running = new List<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_lock)
            {
                _queue.Add((d, state));
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            d(state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        // Runs what was posted before this call; what these callbacks post waits for the next frame.
        internal void RunPosted()
        {
            lock (_lock)
            {
                (_queue, _running) = (_running, _queue);
            }
            foreach ((SendOrPostCallback callback, object state) in _running)
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            _running.Clear();
        }
    }

    public static class Time
    {
        private static double s_time;
        private static double s_unscaledTime;

        public static float timeScale { get; set; } = 1f;

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        // deltaTime smoothed over the last frames (it follows changes of timeScale with a lag).
        public static float smoothDeltaTime { get; private set; }

        public static float time => (float)s_time;

        // The simulated clock: nothing sleeps, so real time is the unscaled frame time.
        public static float realtimeSinceStartup => (float)s_unscaledTime;

        internal static void Advance()
        {
            unscaledDeltaTime = EngineLoop.FrameStep;
            deltaTime = EngineLoop.FrameStep * timeScale;
            s_unscaledTime += unscaledDeltaTime;
            s_time += deltaTime;
            smoothDeltaTime += (deltaTime - smoothDeltaTime) * 0.2f;
        }
    }
}
