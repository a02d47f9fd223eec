// Stand-in for DOTween's entry points as the game calls them: DOTween.To, the Transform and CanvasGroup
// shortcuts (DOLocalMove/X/Y, DOFade), SetEase and the Ease values used.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only three of DOTween's ease types exist here, and their numeric values differ from
    /// DOTween's, where Unset and Linear come first.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        OutCubic,
        OutBack
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter.Invoke, setter.Invoke, endValue, duration, Lerp.Of);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's optional snapping argument of DOLocalMove, DOLocalMoveX and DOLocalMoveY is
        /// absent from these stub moves.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(() => target.localPosition, v => target.localPosition = v, endValue, duration,
                Lerp.Of);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(() => target.localPosition.x, x =>
            {
                Vector3 position = target.localPosition;
                position.x = x;
                target.localPosition = position;
            }, endValue, duration, Lerp.Of);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(() => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration, Lerp.Of);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener<float>(() => target.alpha, a => target.alpha = a, endValue, duration, Lerp.Of);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.Ease = ease;
            return t;
        }
    }
}
