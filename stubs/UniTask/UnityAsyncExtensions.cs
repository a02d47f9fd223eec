// Stand-in for UniTask's Unity extensions: Button.OnClickAsync completes at the button's next click;
// AsyncOperation.ToUniTask (what the framework's scene load gives) completes when the operation is done.
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Cysharp.Threading.Tasks
{
    public static class UnityAsyncExtensions
    {
        public static UniTask OnClickAsync(this Button button)
        {
            TaskCompletionSource<bool> source = new TaskCompletionSource<bool>();
            UnityAction onClick = null;
            onClick = () =>
            {
                button.onClick.RemoveListener(onClick);
                source.TrySetResult(true);
            };
            button.onClick.AddListener(onClick);
            return new UniTask(source.Task);
        }

        public static UniTask ToUniTask(this AsyncOperation asyncOperation)
        {
            TaskCompletionSource<bool> source = new TaskCompletionSource<bool>();
            asyncOperation.completed += _ => source.TrySetResult(true);
            return new UniTask(source.Task);
        }
    }
}
