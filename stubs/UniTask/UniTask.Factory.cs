// Stand-in for UniTask's static waits and combinators (UniTask.Delay, WaitForSeconds, DelayFrame, NextFrame,
// Yield, WhenAll, WhenAny) and the PlayerLoopTiming/DelayType enums. Waits are ticked by FrameWaits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Real UniTask has many player-loop timings. This stub ignores every delayTiming argument and
    /// steps all waits once per frame.
    /// </summary>
    public enum PlayerLoopTiming
    {
        Update
    }

    /// <summary>
    /// Real UniTask also offers unscaled and realtime delay types, but DeltaTime is the only one
    /// here.
    /// </summary>
    public enum DelayType
    {
        DeltaTime
    }

    public readonly partial struct UniTask
    {
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return FrameWaits.Seconds(millisecondsDelay / 1000.0, ignoreTimeScale, cancellationToken);
        }

        public static UniTask Delay(int millisecondsDelay, DelayType delayType,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return FrameWaits.Seconds(millisecondsDelay / 1000.0, false, cancellationToken);
        }

        public static UniTask WaitForSeconds(float duration, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return FrameWaits.Seconds(duration, ignoreTimeScale, cancellationToken);
        }

        /// <summary>
        /// Real UniTask throws ArgumentOutOfRangeException for a negative count, while this stub
        /// makes no such check.
        /// </summary>
        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default)
        {
            return FrameWaits.Frames(delayFrameCount, cancellationToken);
        }

        public static UniTask NextFrame(CancellationToken cancellationToken = default)
        {
            return FrameWaits.Frames(1, cancellationToken);
        }

        public static YieldAwaitable Yield()
        {
            return default;
        }

        public static UniTask Yield(CancellationToken cancellationToken)
        {
            return FrameWaits.Frames(1, cancellationToken);
        }

        public static UniTask WhenAll(IEnumerable<UniTask> tasks)
        {
            return new UniTask(Task.WhenAll(tasks.Select(t => t.AsTask())));
        }

        public static UniTask WhenAll(params UniTask[] tasks)
        {
            return WhenAll((IEnumerable<UniTask>)tasks);
        }

        /// <summary>
        /// Completes with the index of the first task to finish; its exception or cancellation is thrown.
        /// </summary>
        public static async UniTask<int> WhenAny(params UniTask[] tasks)
        {
            Task[] all = tasks.Select(t => t.AsTask()).ToArray();
            Task winner = await Task.WhenAny(all);
            await winner;
            return Array.IndexOf(all, winner);
        }
    }

    /// <summary>
    /// What UniTask.Yield() returns: resumes in the next frame.
    /// </summary>
    public readonly struct YieldAwaitable
    {
        public System.Runtime.CompilerServices.TaskAwaiter GetAwaiter()
        {
            return FrameWaits.Frames(1, default).GetAwaiter();
        }
    }
}
