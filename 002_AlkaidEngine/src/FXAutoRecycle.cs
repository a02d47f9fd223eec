/*
 * Returns its GameObject to the shared object pool _lifeTime seconds after each enable, unless the
 * object is destroyed first and the wait is cancelled.
 */
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class FXAutoRecycle : MonoBehaviour
{
    [SerializeField] private float _lifeTime;

    private void OnEnable()
    {
        var clt = this.GetCancellationTokenOnDestroy();
        Recycle(clt).Forget();
    }

    async UniTaskVoid Recycle(CancellationToken clt)
    {
        await UniTask.WaitForSeconds(_lifeTime, false, PlayerLoopTiming.Update, clt);
        ModuleLocator.GameObjectPool.Restore(gameObject);
    }
}
