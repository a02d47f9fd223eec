/*
 * Swings a single door mesh open, holds it, and swings it shut when anything enters either child
 * trigger. Start finds the mesh and both ZoneGateTrigger children by path and binds them, and the
 * _doorOpened flag makes an entry during a running sequence do nothing.
 */
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class ZoneGate : MonoBehaviour
{
    GameObject _doorMesh;
    ZoneGateTrigger _indoorTrigger;
    ZoneGateTrigger _outdoorTrigger;
    [SerializeField] private int _angle = 120;        // 门开启角度
    [SerializeField] private float _scale = 0.75f;         // 门动画缩放倍数
    [SerializeField] private float _doorOpenTime = 3f;   // 门停留时间
    bool _doorOpened = false;                             // 是否正在使用门
    void Start()
    {
        _doorMesh = transform.Find("DoorMesh").gameObject;
        _indoorTrigger = transform.Find("InDoorTrigger").GetComponent<ZoneGateTrigger>();
        _indoorTrigger.BindEnterEvent(OnEnterIndoorTrigger);
        _outdoorTrigger = transform.Find("OutDoorTrigger").GetComponent<ZoneGateTrigger>();
        _outdoorTrigger.BindEnterEvent(OnEnterOutdoorTrigger);
    }

    void OnEnterIndoorTrigger()
    {
        if (_doorOpened) return;
        OpenDoor(true, this.GetCancellationTokenOnDestroy()).Forget();
    }

    void OnEnterOutdoorTrigger()
    {
        if (_doorOpened) return;
        OpenDoor(false, this.GetCancellationTokenOnDestroy()).Forget();
    }

    async UniTaskVoid OpenDoor(bool indoor, CancellationToken clt)
    {
        _doorOpened = true;
        // The indoor trigger turns the door to +_angle and the outdoor one to -_angle, e.g. 120 or
        // -120 degrees with the default.
        var targetAngle = indoor ? _angle : -_angle;
        // 门打开动画
        var duration = 500;
        var accumulateTime = 0;
        while (duration > accumulateTime)
        {
            // Progress counts whole milliseconds of GameTime.DeltaTime; LerpAngle and Lerp clamp
            // the factor, so the frame passing 500 ms lands exactly on the target angle and scale.
            accumulateTime += (int)(GameTime.DeltaTime * 1000);
            var curAngle = Mathf.LerpAngle(0, targetAngle, accumulateTime / (float)duration);
            _doorMesh.transform.localRotation = Quaternion.Euler(0, curAngle, 0);
            var curScale = Mathf.Lerp(1, _scale, accumulateTime / (float)duration);
            _doorMesh.transform.localScale = new Vector3(curScale, 1, 1);
            await UniTask.NextFrame(clt);
        }

        // Waits _doorOpenTime seconds, then the same 500 ms loop turns the door back to 0 degrees
        // and restores X scale from _scale to 1.
        await UniTask.WaitForSeconds(_doorOpenTime, false, PlayerLoopTiming.Update, clt);

        // 关门动画
        accumulateTime = 0;
        while (duration > accumulateTime)
        {
            accumulateTime += (int)(GameTime.DeltaTime * 1000);
            var curAngle = Mathf.LerpAngle(targetAngle, 0, accumulateTime / (float)duration);
            _doorMesh.transform.localRotation = Quaternion.Euler(0, curAngle, 0);
            var curScale = Mathf.Lerp(_scale, 1, accumulateTime / (float)duration);
            _doorMesh.transform.localScale = new Vector3(curScale, 1, 1);
            await UniTask.NextFrame(clt);
        }

        _doorOpened = false;
    }
}
