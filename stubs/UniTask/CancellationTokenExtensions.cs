// Stand-in for UniTask's GetCancellationTokenOnDestroy: a hidden MonoBehaviour added to the GameObject (once)
// cancels its token source in OnDestroy.
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class CancellationTokenExtensionsForComponent
    {
        public static CancellationToken GetCancellationTokenOnDestroy(this Component component)
        {
            return component.gameObject.GetCancellationTokenOnDestroy();
        }

        public static CancellationToken GetCancellationTokenOnDestroy(this GameObject gameObject)
        {
            AsyncDestroyTrigger trigger = gameObject.GetComponent<AsyncDestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<AsyncDestroyTrigger>();
            }
            return trigger.Token;
        }
    }

    internal sealed class AsyncDestroyTrigger : MonoBehaviour
    {
        private readonly CancellationTokenSource _source = new CancellationTokenSource();

        public CancellationToken Token => _source.Token;

        private void OnDestroy()
        {
            _source.Cancel();
        }
    }
}
