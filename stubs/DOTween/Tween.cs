// Stand-in for DOTween's Tween and Tweener: a tween moves a value from where it is at its first frame to its end
// value over its duration (scaled time), eased, frame by frame through TweenRunner, and then completes.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float Duration;
        internal Ease Ease = Ease.OutQuad;
        internal float Elapsed;
        internal bool Started;
        internal bool Active = true;
        /// <summary>Called once when the tween completes or is killed.</summary>
        internal Action Finished;

        protected Tween(float duration)
        {
            Duration = duration;
            TweenRunner.Add(this);
        }

        protected abstract void Begin();

        protected abstract void Apply(float t);

        /// <summary>One frame; true when the tween has ended.</summary>
        internal bool Step()
        {
            if (!Active)
            {
                return true;
            }
            if (!Started)
            {
                Started = true;
                Begin();
            }
            Elapsed += Time.deltaTime;
            float t = Duration <= 0f ? 1f : Math.Min(Elapsed / Duration, 1f);
            Apply(Evaluate(Ease, t));
            if (t >= 1f)
            {
                Kill();
            }
            return !Active;
        }

        internal void Kill()
        {
            if (!Active)
            {
                return;
            }
            Active = false;
            Finished?.Invoke();
        }

        private static float Evaluate(Ease ease, float t)
        {
            float u = t - 1f;
            switch (ease)
            {
                case Ease.OutCubic:
                    return u * u * u + 1f;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                default:
                    return 1f - u * u;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(float duration) : base(duration)
        {
        }
    }

    /// <summary>A tween of one value; lerp gives the value at an eased fraction between start and end.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly T _end;
        private readonly Func<T, T, float, T> _lerp;
        private T _start;

        public ValueTweener(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
            : base(duration)
        {
            _getter = getter;
            _setter = setter;
            _end = end;
            _lerp = lerp;
        }

        protected override void Begin()
        {
            _start = _getter();
        }

        protected override void Apply(float t)
        {
            _setter(_lerp(_start, _end, t));
        }
    }

    internal static class Lerp
    {
        public static float Of(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static Vector3 Of(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Of(a.x, b.x, t), Of(a.y, b.y, t), Of(a.z, b.z, t));
        }
    }
}
