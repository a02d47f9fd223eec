// Stand-in for DOTween's update loop: one ticker, registered with UnityEngine.EngineLoop when the first tween is
// made, steps every live tween once a frame. Tweens made during a tick are first stepped in the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenRunner
    {
        private static List<Tween> _tweens = new List<Tween>();
        private static bool _registered;

        public static void Add(Tween tween)
        {
            if (!_registered)
            {
                _registered = true;
                EngineLoop.AddTicker(Tick);
            }
            _tweens.Add(tween);
        }

        private static void Tick()
        {
            List<Tween> due = _tweens;
            _tweens = new List<Tween>();
            List<Tween> live = new List<Tween>();
            foreach (Tween tween in due)
            {
                if (!tween.Step())
                {
                    live.Add(tween);
                }
            }
            live.AddRange(_tweens);
            _tweens = live;
        }
    }
}
