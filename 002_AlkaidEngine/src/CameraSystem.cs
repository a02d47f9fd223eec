/*
 * Moves an orthographic main camera over the ground plane at y = 0, once per late update,
 * according to a control state: following an actor, free drag with inertia, or left alone. Input
 * events start and stop drags, and each late update either tracks the actor's y and z or moves the
 * camera by the drag offset or the fling velocity. Most placements find the ground point the
 * camera looks at, clamp it to the world's X/Z bounds, then back off 60 units along the view
 * direction. Animated moves share one cancellation source, so starting a new one stops the
 * previous one. _camera is only set by CaptureCameraFromScene or the Camera setter, and most
 * members need it.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.InputSystem.EnhancedTouch;
using Touch = UnityEngine.InputSystem.EnhancedTouch.Touch;

// 摄像机移动控制系统
[LateUpdateAttribute]
[SystemPriorityAttribute(101)]
public class CameraSystem : GameSystem
{
    private Camera _camera;
    private Actor _followActor;
    
    /// <summary>
    /// Set in CaptureCameraFromScene to the size left after CameraAdjust has rescaled it.
    /// CorrectCameraPosition(true) restores this size.
    /// </summary>
    private float _cameraMaxSize;
    
    /// <summary>
    /// MoveCamera and StartFollowActor each cancel and dispose the previous source before creating
    /// a new one, so only the latest lerp keeps running.
    /// </summary>
    private CancellationTokenSource _cameraMoveTokenSource; // 用于中断摄像机移动

    // 相机移动
    private float _smoothTime = 0.5f;   // 平滑时间
    private float _minSpeed = 0.05f;    // 最小速度，低于这个速度时停止移动
    /// <summary>
    /// World point under the pointer at drag start. Moving the camera by 80% of the gap each frame
    /// pulls this point back under the pointer.
    /// </summary>
    private Vector3 _mouseOriginPosition;   // 鼠标按下时的初始位置
    /// <summary>
    /// The previous frame's pointer world point, used at release to work out the fling velocity.
    /// </summary>
    private Vector3 _lastMousePosition;     // 上一次鼠标位置
    /// <summary>
    /// In world units per second. It is set on release, decayed by SmoothDamp, and zeroed below
    /// _minSpeed, on new moves, on multi-touch and on lost control.
    /// </summary>
    private Vector3 _moveVelocity;  // 当前速度
    private bool _isDragging;   // 是否在拖动中
    
    private CameraControlState _cameraControlState;

    public Camera Camera
    {
        get => _camera;
        set => _camera = value;
    }

    public Actor FollowActor
    {
        // A non-null actor starts the follow lerp. Null switches straight to FreeMove.
        set
        {
            _followActor = value;
            if (_followActor != null)
            {
                StartFollowActor();
            }
            else
            {
                _cameraControlState = CameraControlState.FreeMove;
            }
        }
    }

    public CameraControlState CameraControlState => _cameraControlState;

    public float CameraSize
    {
        get => _camera.orthographicSize;
        // Changing the size changes the view, so the position is clamped again without restoring
        // the max size.
        set
        {
            _camera.orthographicSize = value;
            CorrectCameraPosition(false);
        }
    }

    public float MaxCameraSize => _cameraMaxSize;
    /// <summary>
    /// Uses the same threshold of 10 as CheckCameraMoveEvent.
    /// </summary>
    public bool InFarLayer => _camera.orthographicSize > 10f; 

    public override void OnStart()
    {
        // 新生成模拟世界不需要Start
    }

    /// <summary>
    /// Drag start, drag end and lost control drive the FreeMove state. The move, pinch and
    /// map-change listeners have empty bodies.
    /// </summary>
    public override void Init()
    {
        GameEvent.AddEventListener(InputEvent.OnMouseMoveStart, OnMouseMoveStart);
        GameEvent.AddEventListener(InputEvent.OnMouseMoveEnd, OnMouseMoveEnd);
        GameEvent.AddEventListener<Vector3>(InputEvent.OnMouseMove, OnMouseMove);
        GameEvent.AddEventListener<float>(InputEvent.OnPinch, OnPinch);
        GameEvent.AddEventListener(AppEvent.LoseControl, OnLoseControl);
        GameEvent.AddEventListener<int>(HospitalEvent.OnWillChangeMap, OnWillChangeMap);
    }

    private void OnWillChangeMap(int mapID)
    {
    }

    // 启动时使用场景摄像机初始化模拟世界
    public void CaptureCameraFromScene()
    {
        _camera = GameObject.FindGameObjectWithTag(TagSettings.MainCamera).GetComponent<Camera>();
        _camera.orthographicSize = GameSettings.CameraInitSize;
        // AddComponent runs CameraAdjust.Awake at once, which rescales the size set just above
        // before it is read back as the max size.
        _camera.gameObject.AddComponent<CameraAdjust>();
        _cameraMaxSize = _camera.orthographicSize;
        // Adds the UI camera to the URP camera stack of the main camera.
        _camera.gameObject.GetComponent<UniversalAdditionalCameraData>().cameraStack.Add(ModuleLocator.UI.UICamera);
    }

    /// <summary>
    /// Places the camera so targetPos shows at the viewport centre, or 73% up the screen when
    /// screenOffset is true. An orthographic camera shifts every viewport point by the same amount
    /// it moves, so moving by targetPos minus the world point now shown there puts the target in
    /// that spot.
    /// </summary>
    public void MoveCamera(Vector3 targetPos, bool screenOffset = true, float moveDurationTime = 0.2f)
    {
        _moveVelocity = Vector3.zero;
        // 视口朝向点
        Vector3 curLookAtTargetViewportPoint = _camera.WorldToViewportPoint(targetPos);
        Vector3 curLookAtTargetViewpointPos = new Vector3(0.5f, 0.5f, curLookAtTargetViewportPoint.z);
        
        if (screenOffset)
        {
            curLookAtTargetViewpointPos = new Vector3(0.5f, 0.73f, curLookAtTargetViewportPoint.z);
        }
        // 视角朝向点在世界平面的交点
        Vector3 curLookAtTargetWorldPoint = _camera.ViewportToWorldPoint(curLookAtTargetViewpointPos);
        Vector3 cameraMoveOffset = targetPos - curLookAtTargetWorldPoint;
        Vector3 targetPosition = _camera.transform.position + cameraMoveOffset;
        // 关卡边界限制
        targetPosition = GetCameraViewIntersectWithMap(targetPosition);
        targetPosition += _camera.transform.forward * -60f;

        _cameraMoveTokenSource?.Cancel();
        _cameraMoveTokenSource?.Dispose();
        _cameraMoveTokenSource = new CancellationTokenSource();
        LerpCameraToTarget(_cameraMoveTokenSource.Token, targetPosition, targetPos, moveDurationTime).Forget();
    }

    public void StartFollowActor()
    {
        if (_followActor == null)
        {
            return;
        }
        _cameraControlState = CameraControlState.FollowLerp;
        _cameraMoveTokenSource?.Cancel();
        _cameraMoveTokenSource?.Dispose();
        _cameraMoveTokenSource = new CancellationTokenSource();
        LerpCameraToFollowActor(_cameraMoveTokenSource.Token).Forget();
    }

    public void StopFollowActor()
    {
        if (_cameraControlState == CameraControlState.FollowActor || _cameraControlState == CameraControlState.FollowLerp)
        {
            _cameraControlState = CameraControlState.FreeMove;
        }
    }

    /// <summary>
    /// Lerps linearly from the current position over moveDurationTime, driven by unscaled delta.
    /// Vector3.Lerp clamps the factor, so the final overshooting frame lands exactly on the target.
    /// </summary>
    private async UniTask LerpCameraToTarget(CancellationToken token, Vector3 cameraTargetPos, Vector3 lookAtTargetPos, float moveDurationTime)
    {
        float lerpTime = 0;
        Vector3 startPos = _camera.transform.position;
        while (lerpTime <= moveDurationTime)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }
            lerpTime += GameTime.UnscaledDeltaTime;

            float lerpFactor = lerpTime / moveDurationTime;
            _camera.transform.position = Vector3.Lerp(startPos, cameraTargetPos, lerpFactor);

            await UniTask.Yield();
        }
        _moveVelocity = Vector3.zero;
        
        // 距离太近注视太强烈不真实，尤其是放大镜头上下楼场景
        if (Vector3.Distance(cameraTargetPos, lookAtTargetPos) < 20f)
        {
            _camera.transform.position -= _camera.transform.forward * 20f;
        }
    }

    /// <summary>
    /// Lerps from the camera's own position toward the actor, applies the 60-unit back-off, and
    /// keeps x fixed. Until the lerp ends the state is FollowLerp, which OnLaterUpdate ignores.
    /// After that, FollowActor hands tracking to UpdateFollowActor.
    /// </summary>
    private async UniTask LerpCameraToFollowActor(CancellationToken token)
    {
        Vector3 startPos = _camera.transform.position;
        float lerpTime = 0;
        float moveDurationTime = 0.2f;
        while (lerpTime <= moveDurationTime)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }
            lerpTime += GameTime.UnscaledDeltaTime;

            float lerpFactor = lerpTime / moveDurationTime;
            Vector3 cameraTargetPos = Vector3.Lerp(startPos, _followActor.RootTransform.position, lerpFactor)
                                      +  _camera.transform.forward * -60f;
            _camera.transform.position = new Vector3(_camera.transform.position.x, cameraTargetPos.y, cameraTargetPos.z);

            await UniTask.Yield(token);
        }

        _cameraControlState = CameraControlState.FollowActor;
    }
    
    private void OnMouseMoveStart()
    {
        if (_camera == null)
        {
            return;
        }
        
        Vector3 mouseWorldPos = _camera.ScreenToWorldPoint(GameSystemLocator.InputSystem.MousePosition);
        _mouseOriginPosition = mouseWorldPos;
        _lastMousePosition = mouseWorldPos;
        _moveVelocity = Vector3.zero;
        _isDragging = true;
        CheckCameraMoveEvent(true);
    }

    private void OnMouseMoveEnd()
    {
        if (_camera == null)
        {
            return;
        }
        
        if (_isDragging)
        {
            _isDragging = false;
            Vector3 mouseWorldPos = _camera.ScreenToWorldPoint(GameSystemLocator.InputSystem.MousePosition);
            // Fling velocity is the last frame's pointer world delta over DeltaTime. For example,
            // 0.3 units in a 0.016 s frame gives about 18.75 units per second.
            _moveVelocity = (mouseWorldPos - _lastMousePosition) / GameTime.DeltaTime;
            
            CheckCameraMoveEvent(false);
        }
    }

    /// <summary>
    /// Sends true at drag start and false at drag end or on multi-touch cancel, but only while
    /// zoomed out past size 10.
    /// </summary>
    private void CheckCameraMoveEvent(bool moveInFarLayer)
    {
        if (_camera.orthographicSize > 10f)
        {
            GameEvent.Send(AppEvent.CameraMoveInFarLayer, moveInFarLayer);
        }
    }

    public override void OnLaterUpdate()
    {
        if (_camera == null)
        {
            return;
        }
        
        // LockPosition and FollowLerp leave the camera alone here. In FollowLerp the async lerp
        // moves it instead.
        switch (_cameraControlState)
        {
            case CameraControlState.FollowActor:
                UpdateFollowActor();
                break;
            case CameraControlState.LockPosition:
                break;
            case CameraControlState.FreeMove:
                FreeMoveCamera();
                break;
            case CameraControlState.FollowLerp:
                break;
        }
    }

    private void UpdateFollowActor()
    {
        if (_followActor == null)
        {
            return;
        }
        Vector3 cameraTargetPos = _followActor.RootTransform.position +  _camera.transform.forward * -60f;
        // Only y and z follow the actor, and x stays where it was.
        _camera.transform.position = new Vector3(_camera.transform.position.x, cameraTargetPos.y, cameraTargetPos.z);
    }
    
    private void FreeMoveCamera()
    {
        if (_isDragging)
        {
            // 多指操作取消拖拽移动
            if (Application.isMobilePlatform)
            {
                // A second touch, such as a pinch, ends the drag and drops any inertia.
                if (Touch.activeTouches.Count > 1)
                {
                    _isDragging = false;
                    _moveVelocity = Vector3.zero;
                    CheckCameraMoveEvent(false);
                    return;
                }
            }
            Vector3 mouseWorldPos = _camera.ScreenToWorldPoint(GameSystemLocator.InputSystem.MousePosition);
            // Both the camera and the pointer's world point move, so the gap shrinks each frame
            // instead of adding up.
            Vector3 newCameraPos = _camera.transform.position + (_mouseOriginPosition - mouseWorldPos) * 0.8f;  // 一比一的话移动会显得手感比较浮动
            Vector3 mapClampPos = GetCameraViewIntersectWithMap(newCameraPos);
            mapClampPos =  new Vector3(Mathf.Clamp(mapClampPos.x, SimulateDirector.Instance.SimulationWorldMetaInfo.XAxisMin, 
                                  SimulateDirector.Instance.SimulationWorldMetaInfo.XAxisMax), mapClampPos.y, 
                Mathf.Clamp(mapClampPos.z, SimulateDirector.Instance.SimulationWorldMetaInfo.ZAxisMin, SimulateDirector.Instance.SimulationWorldMetaInfo.ZAxisMax));
            _camera.transform.position = mapClampPos + _camera.transform.forward * -60f;
            _lastMousePosition = mouseWorldPos;
        }
        else
        {
            // 应用惯性速度
            if (Vector3.zero != _moveVelocity)
            {
                // Damps toward a point one frame ahead along the velocity. SmoothDamp writes the
                // reduced speed back through ref, and the glide stops once the magnitude reaches
                // 0.05 or less.
                if (_moveVelocity.magnitude > _minSpeed)
                {
                    Vector3 targetPosition = _camera.transform.position + _moveVelocity * GameTime.SmoothDeltaTime;
                    Vector3 newCameraPos = Vector3.SmoothDamp(_camera.transform.position, targetPosition, ref _moveVelocity, _smoothTime);
                    Vector3 mapClampPos  = GetCameraViewIntersectWithMap(newCameraPos);
                    mapClampPos =  new Vector3(Mathf.Clamp(mapClampPos.x, SimulateDirector.Instance.SimulationWorldMetaInfo.XAxisMin, 
                        SimulateDirector.Instance.SimulationWorldMetaInfo.XAxisMax), mapClampPos.y, 
                        Mathf.Clamp(mapClampPos.z, SimulateDirector.Instance.SimulationWorldMetaInfo.ZAxisMin, SimulateDirector.Instance.SimulationWorldMetaInfo.ZAxisMax));
                    _camera.transform.position = mapClampPos + _camera.transform.forward * -60f;
                }
                else
                {
                    _moveVelocity = Vector3.zero;
                }
            }
        }
    }

    private void OnMouseMove(Vector3 pos)
    {
    }

    private void OnPinch(float delta)
    {
    }
    
    // 纠正和限制摄像机位置
    public void CorrectCameraPosition(bool resetSize = true)
    {
        if (resetSize)
        {
            _camera.orthographicSize = _cameraMaxSize;
        }

        // 限定在关卡范围内
        Vector3 mapClampPos = GetCameraViewIntersectWithMap(_camera.transform.position);
        mapClampPos =  new Vector3(Mathf.Clamp(mapClampPos.x, SimulateDirector.Instance.SimulationWorldMetaInfo.XAxisMin, 
            SimulateDirector.Instance.SimulationWorldMetaInfo.XAxisMax), mapClampPos.y, 
            Mathf.Clamp(mapClampPos.z, SimulateDirector.Instance.SimulationWorldMetaInfo.ZAxisMin, SimulateDirector.Instance.SimulationWorldMetaInfo.ZAxisMax));
        _camera.transform.position = mapClampPos + _camera.transform.forward * -60f;
    }

    // 视角与平地交点
    private Vector3 GetCameraViewIntersectWithMap(Vector3 position)
    {
        Ray cameraRay = new Ray(position, _camera.transform.forward);
        float t = 0;
        if (cameraRay.direction.y != 0)
        {
            t = (-cameraRay.origin.y) / cameraRay.direction.y;
        }
        return cameraRay.origin + cameraRay.direction * t;
    }

    /// <summary>
    /// Stops the drag and the inertia without sending the far-layer event.
    /// </summary>
    private void OnLoseControl()
    {
        _isDragging = false;
        _moveVelocity = Vector3.zero;
    }
}
