/*
 * Drives a radial progress display on a pooled object. Awake finds the fill and icon images. Wait
 * fills the bar frame by frame over a millisecond duration, then returns the object through
 * SpawnHandle. SetActive fades the CanvasGroup in or out. Whoever spawns the object must set
 * SpawnHandle before Wait runs.
 */
using System;
using System.Threading;
using AlkaidEngine;
using AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using ProtoHelper;
using UnityEngine;
using UnityEngine.UI;
using GameBase;

[RequireComponent(typeof(CanvasGroup))]
public class ProgressCircle : MonoBehaviour
{
    private Image _imageProgress;
    private Image _imgIcon;
    private CanvasGroup _canvasGroup;
    private bool _bActive = false;

    public SpawnHandle SpawnHandle { get; set; }

    void Awake()
    {
        _imageProgress = transform.Find("m_imgProgress").GetComponent<Image>();
        _imgIcon = transform.Find("m_imgIcon").GetComponent<Image>();
        _canvasGroup = transform.GetComponent<CanvasGroup>();
    }
    
    private void OnEnable()
    {
        _canvasGroup.alpha = 1;
        _bActive = true;
    }

    public async UniTask Wait(float duration, ServiceNode serviceNode, CancellationToken clt)
    {
        // duration arrives in milliseconds and is floored at 0.1 seconds. For example, 50 becomes
        // 0.05 and then 0.1.
        duration /= 1000;
        duration = Math.Max(duration, 0.1f);
        float elapsedTime = 0;
        float multiplier = 1.3f;

        var functionConfig = Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable
            .Get(serviceNode.FunctionType);
        
        _imgIcon.enabled = true;
        _imgIcon.SetSprite(functionConfig.Icon);

        while (elapsedTime < duration && !clt.IsCancellationRequested)
        {
            float deltaTime = GameTime.DeltaTime;
            // Rapid response mode advances time 1.3 times faster, so a 2000 ms wait ends after
            // about 1.54 seconds of game time.
            if (serviceNode.Zone.RapidResponseMode)
            {
                deltaTime *= multiplier;
            }
            elapsedTime += deltaTime; 
            // The last step can push the ratio past 1. Unity's Image clamps fillAmount to the 0 to
            // 1 range.
            _imageProgress.fillAmount = elapsedTime / duration;
            await UniTask.Yield();
        }
        
        // The handle is restored whether the loop ended by time or by cancellation. The
        // cancellation exception is thrown only after that.
        if (Application.isPlaying)
        {
            SpawnHandle.Restore();
        }

        if (clt.IsCancellationRequested)
        {
            throw new OperationCanceledException();
        }
    }

    public async UniTask Wait(float duration, CancellationToken clt)
    {
        _imgIcon.enabled = false;
        duration /= 1000;
        duration = Math.Max(duration, 0.1f);
        float elapsedTime = 0;

        while (elapsedTime < duration && !clt.IsCancellationRequested)
        {
            float deltaTime = GameTime.DeltaTime;
            
            elapsedTime += deltaTime;
            _imageProgress.fillAmount = elapsedTime / duration;
            await UniTask.Yield();
        }
        
        if (Application.isPlaying)
        {
            SpawnHandle.Restore();
        }

        if (clt.IsCancellationRequested)
        {
            throw new OperationCanceledException();
        }
    }

    public void SetActive(bool active)
    {
        // Repeated calls with the same state start no new fade. OnEnable resets the state to fully
        // visible.
        if (_bActive == active)
        {
            return;
        }

        _bActive = active;
        _canvasGroup.DOFade(
                active ? 1f : 0f,
                0.5f
            );
    }
}
