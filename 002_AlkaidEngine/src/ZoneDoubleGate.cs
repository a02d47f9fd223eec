/*
 * Swings a pair of door meshes open and shut when anything enters either child trigger, with the
 * swing direction chosen by which trigger fired. Start finds the two door meshes and the
 * InDoorTrigger and OutDoorTrigger children by path and binds each trigger to its handler. Both
 * handlers share the _doorOpened flag, so an entry during a running sequence is ignored instead of
 * restarting it, and each sequence is tied to the object's destroy token.
 */
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class ZoneDoubleGate : MonoBehaviour
{
    GameObject _leftDoorMesh;
    GameObject _rightDoorMesh;
    ZoneGateTrigger _indoorTrigger;
    ZoneGateTrigger _outdoorTrigger;
    [SerializeField] private int _leftAngle = 110;        // 门开启角度
    [SerializeField] private int _rightAngle = -290;      // 门开启角度
    [SerializeField] private float _scale = 0.75f;         // 门动画缩放倍数
    [SerializeField] private float _doorOpenTime = 3f;   // 门停留时间
    bool _doorOpened = false;                             // 是否正在使用门
    void Start()
    {
        _leftDoorMesh = transform.Find("DoorMesh/LeftGate").gameObject;
        _rightDoorMesh = transform.Find("DoorMesh/RightGate").gameObject;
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
        // The indoor trigger uses the configured angles and the outdoor one their negatives, so
        // the doors swing the other way.
        var targetLeftAngle = indoor ? _leftAngle : -_leftAngle;
        // 门打开动画
        var duration = 500;
        var accumulateTime = 0;
        var targetRightAngle = indoor ? _rightAngle : -_rightAngle;
        while (duration > accumulateTime)
        {
            accumulateTime += (int)(GameTime.DeltaTime * 1000);
            // 门左边运动
            var curAngle = Mathf.LerpAngle(0, targetLeftAngle, accumulateTime / (float)duration);
            _leftDoorMesh.transform.localRotation = Quaternion.Euler(0, curAngle, 0);
            var curScale = Mathf.Lerp(1, _scale, accumulateTime / (float)duration);
            _leftDoorMesh.transform.localScale = new Vector3(curScale, 1, 1);
            //右边运动
            curAngle = Mathf.LerpAngle(180, targetRightAngle, accumulateTime / (float)duration);
            _rightDoorMesh.transform.localRotation = Quaternion.Euler(0, curAngle, 0);
            // Both doors shrink on X from 1 to _scale while opening and grow back while closing;
            // Lerp clamps its factor, so the frame passing 500 ms lands on the end value.
            curScale = Mathf.Lerp(1, _scale, accumulateTime / (float)duration);
            _rightDoorMesh.transform.localScale = new Vector3(curScale, 1, 1);
            await UniTask.NextFrame(clt);
        }

        // Holds the doors open for _doorOpenTime seconds; if the destroy token cancels this or any
        // frame wait, the sequence ends without clearing _doorOpened.
        await UniTask.WaitForSeconds(_doorOpenTime, false, PlayerLoopTiming.Update, clt);

        // 关门动画
        accumulateTime = 0;
        while (duration > accumulateTime)
        {
            accumulateTime += (int)(GameTime.DeltaTime * 1000);
            // Closing runs the same lerps in reverse, returning the doors to their rest angles of
            // 0 and 180 degrees and to full X scale.
            var curAngle = Mathf.LerpAngle(targetLeftAngle, 0, accumulateTime / (float)duration);
            _leftDoorMesh.transform.localRotation = Quaternion.Euler(0, curAngle, 0);
            var curScale = Mathf.Lerp(_scale, 1, accumulateTime / (float)duration);
            _leftDoorMesh.transform.localScale = new Vector3(curScale, 1, 1);
            curAngle = Mathf.LerpAngle(targetRightAngle, 180, accumulateTime / (float)duration);
            _rightDoorMesh.transform.localRotation = Quaternion.Euler(0, curAngle, 0);
            curScale = Mathf.Lerp(_scale, 1, accumulateTime / (float)duration);
            _rightDoorMesh.transform.localScale = new Vector3(curScale, 1, 1);
            await UniTask.NextFrame(clt);
        }

        _doorOpened = false;
    }
}
