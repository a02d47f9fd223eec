/*
 * Moves its object along a quadratic Bezier from From through control point Cross to To. The
 * animation curve reshapes progress over Duration seconds of unscaled time. The owner sets the
 * fields, calls Play, and is told of completion through the one-shot OnAnimationEnd. Positions are
 * local to the parent, so the caller supplies coordinates in the parent's space.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class BezierLineAnimation : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve      AnimationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1.7f), new Keyframe(1, 1, 0.3f, 0));

    public float               Delay;
    public float               Duration       = 1;
    public Vector3             From           = Vector3.zero;
    public Vector3             Cross          = Vector3.zero;
    public Vector3             To             = Vector3.zero;

    public System.Action OnAnimationEnd;
    
    private float _elsapedTime;
    private Image _imgIcon;
    private CancellationToken clt;
    
    void Awake()
    {
        _imgIcon  = GetComponent<Image>();
        // Tied to this object's lifetime: destroying it cancels any flight in progress, and the
        // end callback is then not reached.
        clt       = this.GetCancellationTokenOnDestroy();
    }
    public void Play()
    {
        PlayAsync(clt).Forget();
    }
    private async UniTaskVoid PlayAsync(CancellationToken clt)
    {
        if (Delay > 0)
        {
            // The delay ignores time scale, matching the unscaled time used during flight.
            await UniTask.WaitForSeconds(Delay, true, PlayerLoopTiming.Update, clt);
        }
        _elsapedTime = 0f;
        gameObject.SetActive(true);
        transform.localPosition = From;
        while (!clt.IsCancellationRequested)
        {
            await UniTask.NextFrame(clt);
            // The curve maps elapsed time over Duration to a path parameter; its keys run from 0
            // at the start to 1 at the end.
            var value = AnimationCurve.Evaluate(_elsapedTime / Duration);

            transform.localPosition = GetPositionAtTime(value);
            _elsapedTime += AlkaidEngine.GameTime.UnscaledDeltaTime;
            if (_elsapedTime >= Duration)
            {
                break;
            }
        }

        // Waits one more frame so the last position is shown before the end callback hides the
        // object.
        await UniTask.DelayFrame(1, PlayerLoopTiming.Update, clt);
        
        OnAnimationEnd?.Invoke();
        // Cleared after use so a pooled object does not hold the last caller's closure.
        OnAnimationEnd = null;
    }
    
    private Vector3 GetPositionAtTime(float time)
    {
        // At t = 0.5 the weights are 0.25·From + 0.5·Cross + 0.25·To; the path passes near Cross
        // but not through it.
        return (1 - time) * (1 - time) * From + 2 * time * (1 - time) * Cross + time * time * To;
    }
}

