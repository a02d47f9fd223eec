/*
 * Shows pooled floating number widgets on a tagged screen canvas, turning world positions into
 * coordinates measured from the screen center. The whole canvas is shown or hidden through its
 * canvas group alpha, and is hidden while a new level is being built.
 */
using AlkaidEngine;
using DG.Tweening;
using UnityEngine;

public class FloatingTextSystem : GameSystem
{
    private Canvas _canvas; 
    private CanvasGroup _canvasGroup;
    
    public override void Init()
    {
        _canvas = GameObject.FindWithTag("FloatingTextCanvas").GetComponent<Canvas>();
        _canvasGroup = _canvas.GetComponent<CanvasGroup>();
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
        GameEvent.AddEventListener(HospitalEvent.BuildNewLevelBegin, OnBuildNewLevelBegin);
        GameEvent.AddEventListener(HospitalEvent.BuildNewLevelComplete, OnBuildNewLevelComplete);
    }

    /// <summary>
    /// 加飘字
    /// </summary>
    /// <param name="worldPosition"></param>
    /// <param name="floatingType"></param>
    /// <param name="value"></param>
    public void AddFloatingText(Vector3 worldPosition, FloatingTextType floatingType, int value)
    {
        if(SimulateDirector.Instance.WorldState != SimulateWorldState.InGame)
            return;
        var spawnHandle = ModuleLocator.GameObjectPool.SpawnSync("UP_FloatingTextWidget", _canvas.transform);
        
        // The world state is checked again after spawning; if the game has left the in-game state,
        // the handle is discarded instead of shown.
        if(SimulateDirector.Instance.WorldState != SimulateWorldState.InGame)
        {
            spawnHandle.Discard();
            return;
        }
        
        var screenPosition = GameSystemLocator.CameraSystem.Camera.WorldToScreenPoint(worldPosition);
        
        Vector2 pos = new Vector2();
        // Shifts the point so the screen center is 0,0; for example, on a 1920 by 1080 screen the
        // point (1000, 600) becomes (40, 60).
        pos.x = screenPosition.x - Screen.width * 0.5f;
        pos.y = screenPosition.y - Screen.height * 0.5f;
        var rectTransform = spawnHandle.GameObj.GetComponent<RectTransform>();
        rectTransform.localScale = Vector3.one;
        rectTransform.localPosition = pos;
        var floatingText = spawnHandle.GameObj.GetComponent<FloatingText>();
        floatingText.SetContent(floatingType, value);
        // The widget keeps its spawn handle and the world position it was created for.
        floatingText.SpawnHandle = spawnHandle;
        floatingText.FollowWorldPosition = worldPosition;
    }

    private void OnWillChangeMap(int mapID)
    {
    }
    
    private void OnBuildNewLevelBegin()
    {
        _canvasGroup.alpha = 0;
    }
    
    private void OnBuildNewLevelComplete()
    {
        _canvasGroup.alpha = 1;
    }

    /// <summary>
    /// 摄像机全景时关闭飘字，防止过远时飘字难以追踪
    /// </summary>
    /// <param name="isFarLayer"></param>
    private void OnCameraMoveInFarLayer(bool isFarLayer)
    {
        if (isFarLayer)
        {
            _canvasGroup.alpha = 0;
        }
        else
        {
            _canvasGroup.alpha = 1;
        }
    }
}
