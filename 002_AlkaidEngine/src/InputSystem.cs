/*
 * Turns legacy Unity mouse and touch input into game events each frame: a two-finger pinch delta,
 * a left-button click, and a drag made of start, per-frame move and end events. The fields keep
 * press, drag, pinch and last-position state from one frame to the next. Init registers the
 * lose-control and regain-control listeners, and those handlers gate all processing in OnUpdate. A
 * pinch frame skips the mouse logic entirely, and the first frame after a pinch clears the press
 * and drag state.
 */
using AlkaidEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

[Update]
public class InputSystem : GameSystem
{
    private const int MOUSE_LEFT_BUTTON = 0;

    /// <summary>
    /// Cleared by the lose-control event and set again on regain; while false, OnUpdate returns at
    /// once and sends nothing.
    /// </summary>
    private bool _canProcessInput = true;
    
    private bool _isDraging;
    private bool _isMousePressed;
    /// <summary>
    /// Holds the position at the press or at the previous drag frame; drag deltas are measured from
    /// it, and a click needs the release to happen at exactly this position.
    /// </summary>
    private Vector3 _lastMousePosition;
    private bool _isPinching;
    /// <summary>
    /// Zero means there is no baseline yet, so the first two-finger frame only records the distance
    /// and the first pinch delta is sent on the second frame.
    /// </summary>
    private float _preTouchDistance;

    public Vector3 MousePosition
    {
        get
        {
            return Input.mousePosition;
        }
    }
    
    public override void Init()
    {
        GameEvent.AddEventListener(AppEvent.LoseControl, OnLoseControl);
        GameEvent.AddEventListener(AppEvent.RegainControl, OnRegainControl);
    }

    public override void OnUpdate()
    {
        if (!_canProcessInput) return;

        if (Input.touchCount == 2)
        {
            // 处理双指缩放
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            // Example: distances of 100 then 120 store 100 on the first frame, then send +20 and
            // store 120; a positive delta means the fingers moved apart.
            if (Mathf.Approximately(_preTouchDistance, 0))
            {
                _preTouchDistance = Vector2.Distance(touch0.position, touch1.position);
            }
            else
            {
                var distance = Vector2.Distance(touch0.position, touch1.position);
                var delta = distance - _preTouchDistance;
                _preTouchDistance = distance;
                GameEvent.Send(InputEvent.OnPinch, delta);
            }

            _isPinching = true;
            // Returns early so the mouse logic below does not also run while two fingers are down.
            return;
        }
        else
        {
            // Resetting whenever there are not exactly two touches makes the next pinch start
            // fresh instead of jumping from an old distance.
            _preTouchDistance = 0;
        }

        if (_isPinching)
        {
            // 双指缩放操作后重置相关变量
            _lastMousePosition = Input.mousePosition;
            _isPinching = false;
            _isDraging = false;
            _isMousePressed = false;
        }

        // 鼠标左键按下
        if (Input.GetMouseButtonDown(MOUSE_LEFT_BUTTON) && !IsPointerOverGameObject())
        {
            _lastMousePosition = Input.mousePosition;
            _isMousePressed = true;
        }

        // 鼠标左键点击
        if (Input.GetMouseButtonUp(MOUSE_LEFT_BUTTON)
            && _lastMousePosition == Input.mousePosition
            && !_isDraging
            && !IsPointerOverGameObject()
           )
        {
            GameEvent.Send(InputEvent.OnMouseClick, Input.mousePosition);
        }

        // 鼠标左键抬起（取消按下）
        if (Input.GetMouseButtonUp(MOUSE_LEFT_BUTTON))
        {
            if (_isDraging)
            {
                GameEvent.Send(InputEvent.OnMouseMoveEnd);
            }
            
            _isDraging = false;
            _isMousePressed = false;
        }

        // 鼠标拖动操作
        if (_isMousePressed && Input.mousePosition != _lastMousePosition)
        {
            if (!_isDraging)
            {
                GameEvent.Send(InputEvent.OnMouseMoveStart);
                _isDraging = true;
            }

            Vector3 deltaPosition = Input.mousePosition - _lastMousePosition;
            GameEvent.Send(InputEvent.OnMouseMove, deltaPosition);
            _lastMousePosition = Input.mousePosition;
        }
    }

    private bool IsPointerOverGameObject()
    {
        // On mobile it returns false when there is no touchscreen or no active touch, and
        // otherwise asks the EventSystem about pointer id -1; other platforms use the default
        // overload.
        if (Application.isMobilePlatform)
        {
            if (Touchscreen.current == null)
            {
                return false;
            }

            if (Touchscreen.current.touches.Count == 0)
            {
                return false;
            }

            if (Input.touchCount == 0)
            {
                return false;
            }
            return EventSystem.current.IsPointerOverGameObject(-1);
        }
        
        return EventSystem.current.IsPointerOverGameObject();
    }

    private void OnLoseControl()
    {
        Log.Info($"OnLoseControl.....");
        _canProcessInput = false;
    }

    private void OnRegainControl()
    {
        _canProcessInput = true;
        // While input was blocked, OnUpdate may have missed the release frame. If the button is no
        // longer held, any open drag is ended here; if it is still held, the state is kept and the
        // drag continues.
        if (!Input.GetMouseButton(MOUSE_LEFT_BUTTON))
        {
            if (_isDraging)
            {
                GameEvent.Send(InputEvent.OnMouseMoveEnd);
            }

            _isDraging = false;
            _isMousePressed = false;
        }
        Log.Info($"OnRegainControl.....");
    }
}
