/*
 * Keeps a UI widget over a world-space target by projecting the target through the game camera
 * each frame and storing the screen point relative to the screen centre.
 */
using AlkaidEngine;
using UnityEngine;

public class FollowObjectWidget
{
    protected Transform _widgetTransform;
    public Transform WidgetTransform => _widgetTransform;
    public Transform FollowTarget;

    public void OnUpdate()
    {
        Camera cam = GameSystemLocator.CameraSystem.Camera;
        if (FollowTarget == null)
        {
            return;
        }
        Vector3 viewPos = cam.WorldToViewportPoint(FollowTarget.position);
        Vector3 screenPos = cam.ViewportToScreenPoint(viewPos);
        Vector2 pos;
        // Subtracting half the screen size puts the centre at (0,0); on a 1920x1080 screen a
        // target at screen point (960,540) gets local position (0,0).
        pos.x = screenPos.x - Screen.width * 0.5f;
        pos.y = screenPos.y - Screen.height * 0.5f;
        _widgetTransform.localPosition = pos;
    }


}
