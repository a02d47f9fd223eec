// Stand-in for UniTask's DOTween extension Tween.ToUniTask: completes when the tween completes or is killed.
// Cancelling the token kills the tween (TweenCancelBehaviour.Kill) and the await throws OperationCanceledException.
using System.Threading;
using System.Threading.Tasks;
using DG.Tweening;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Real UniTask offers further choices, such as completing the tween instead of killing it, but
    /// this stub has Kill only.
    /// </summary>
    public enum TweenCancelBehaviour
    {
        Kill
    }

    public static class DOTweenAsyncExtensions
    {
        /// <summary>
        /// The tweenCancelBehaviour argument is ignored here, and a cancellation always kills the
        /// tween.
        /// </summary>
        public static UniTask ToUniTask(this Tween tween, TweenCancelBehaviour tweenCancelBehaviour = TweenCancelBehaviour.Kill,
            CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                tween.Kill();
                return new UniTask(Task.FromCanceled(cancellationToken));
            }
            if (!tween.Active)
            {
                return UniTask.CompletedTask;
            }
            TaskCompletionSource<bool> source = new TaskCompletionSource<bool>();
            CancellationTokenRegistration registration = cancellationToken.Register(() => tween.Kill());
            tween.Finished += () =>
            {
                registration.Dispose();
                if (cancellationToken.IsCancellationRequested)
                {
                    source.TrySetCanceled(cancellationToken);
                }
                else
                {
                    source.TrySetResult(true);
                }
            };
            return new UniTask(source.Task);
        }
    }
}
