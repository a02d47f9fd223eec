/*
 * Animates a pair of elevator door meshes when anything enters either child trigger. Start finds
 * both door meshes and the InDoorTrigger and OutDoorTrigger children by path and binds each
 * trigger to a handler. Both handlers start the same open, wait, close sequence, and the shared
 * _elevatorOpened flag makes any entry during a running sequence do nothing.
 */
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class ElevatorGate : MonoBehaviour
{
    GameObject _elevatorLeftMesh;
    GameObject _elevatorRightMesh;
    ZoneGateTrigger _inelevatorTrigger;
    ZoneGateTrigger _outelevatorTrigger;
    [SerializeField] private float _elevatorOpenTime = 3f; // 电梯停留时间
    [SerializeField] private float _scale;                 // 电梯动画缩放倍数
    bool _elevatorOpened = false;                          // 是否正在使用电梯
    void Start()
    {
        _elevatorLeftMesh = transform.Find("DoorMesh/S_Env_dianti_Door_left").gameObject;
        _elevatorRightMesh = transform.Find("DoorMesh/S_Env_dianti_Door_right").gameObject;
        _inelevatorTrigger = transform.Find("InDoorTrigger").GetComponent<ZoneGateTrigger>();
        _inelevatorTrigger.BindEnterEvent(OnEnterIndoorTrigger);
        _outelevatorTrigger = transform.Find("OutDoorTrigger").GetComponent<ZoneGateTrigger>();
        _outelevatorTrigger.BindEnterEvent(OnEnterOutdoorTrigger);
    }

    void OnEnterIndoorTrigger()
    {
        if (_elevatorOpened) return;
        OpenElevator(true, this.GetCancellationTokenOnDestroy()).Forget();
    }

    void OnEnterOutdoorTrigger()
    {
        if (_elevatorOpened) return;
        OpenElevator(false, this.GetCancellationTokenOnDestroy()).Forget();
    }

    /// <summary>
    /// Runs about 500 ms of opening, a wait of _elevatorOpenTime seconds, then about 500 ms of
    /// closing; the right door always gets the negated X scale of the left. If the destroy token
    /// cancels an await, the sequence stops before _elevatorOpened is cleared.
    /// </summary>
    async UniTaskVoid OpenElevator(bool indoor, CancellationToken clt)
    {
        _elevatorOpened = true;
        // 门打开动画
        var duration = 500;
        var accumulateTime = 0;

        while (duration > accumulateTime)
        {
            // Time counts whole milliseconds of GameTime.DeltaTime, e.g. a 0.0167 s frame adds 16;
            // Lerp clamps its factor to 1, so the frame passing 500 ms lands exactly on the end
            // scale.
            accumulateTime += (int)(GameTime.DeltaTime * 1000);
            var curScale = Mathf.Lerp(1, _scale, accumulateTime / (float)duration);
            _elevatorLeftMesh.transform.localScale = new Vector3(curScale, 1.344f, 1);
            _elevatorRightMesh.transform.localScale = new Vector3(-curScale, 1.344f, 1);
            await UniTask.NextFrame(clt);
        }

        await UniTask.WaitForSeconds(_elevatorOpenTime, false, PlayerLoopTiming.Update, clt);

        // 关门动画
        accumulateTime = 0;
        while (duration > accumulateTime)
        {
            accumulateTime += (int)(GameTime.DeltaTime * 1000);
            // Closing lerps from _scale to -1 with the signs swapped, so the left door ends at X
            // scale 1 and the right at -1, the same values the opening lerp starts from.
            var curScale = Mathf.Lerp(_scale, -1, accumulateTime / (float)duration);
            _elevatorLeftMesh.transform.localScale = new Vector3(-curScale, 1.344f, 1);
            _elevatorRightMesh.transform.localScale = new Vector3(curScale, 1.344f, 1);
            await UniTask.NextFrame(clt);
        }

        _elevatorOpened = false;
    }
}
