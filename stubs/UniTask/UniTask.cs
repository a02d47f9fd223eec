// Stand-in for UniTask's UniTask and UniTask<T>: awaitable values backed by a System.Threading.Tasks.Task
// (default(UniTask) is a completed one). Awaiting uses the Task awaiter, which resumes on the Unity
// stand-in's SynchronizationContext, so every continuation runs in the frame loop.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        private readonly Task _task;

        internal UniTask(Task task)
        {
            _task = task;
        }

        public static UniTask CompletedTask => default;

        public static UniTask<T> FromResult<T>(T value)
        {
            return new UniTask<T>(Task.FromResult(value));
        }

        internal Task AsTask()
        {
            return _task ?? Task.CompletedTask;
        }

        public TaskAwaiter GetAwaiter()
        {
            return AsTask().GetAwaiter();
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> _task;

        internal UniTask(Task<T> task)
        {
            _task = task;
        }

        internal Task<T> AsTask()
        {
            return _task ?? Task.FromResult(default(T));
        }

        public TaskAwaiter<T> GetAwaiter()
        {
            return AsTask().GetAwaiter();
        }
    }
}
