// Stand-in for UniTask's UniTaskExtensions.Forget: runs a UniTask without awaiting it; when it ends with an
// exception, that is logged with Debug.LogException (a cancellation is ignored, as UniTask does).
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        public static void Forget(this UniTask task)
        {
            Task inner = task.AsTask();
            TaskAwaiter awaiter = inner.GetAwaiter();
            if (awaiter.IsCompleted)
            {
                LogFault(inner);
            }
            else
            {
                awaiter.OnCompleted(() => LogFault(inner));
            }
        }

        private static void LogFault(Task task)
        {
            if (task.IsFaulted)
            {
                UnityEngine.Debug.LogException(task.Exception.InnerException);
            }
        }
    }
}
