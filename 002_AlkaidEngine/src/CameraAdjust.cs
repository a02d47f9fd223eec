/*
 * Keeps the camera's visible world width fixed across screen shapes: on Awake it takes the
 * camera's current orthographic size as the reference and rescales it to fit the real screen's
 * aspect ratio.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour
{
    private Camera cam;
    public float defaultResolutionWidth = 1080.0f;
    public float defaultResolutionHeight = 1920.0f;
    public float defaultSize = 11.81f; //11.81f for 19.5, 12.7f for 18.5, 10.13f for 16.10, 9.6f for 16.9, 6.19f for 4.3
    
    public float MaxSize => defaultSize;
    
    void Awake()
    {
        cam = GetComponent<Camera>();
        defaultSize = cam.orthographicSize;
        AdjustCameraSize();
    }

    void AdjustCameraSize()
    {
        // 计算出默认分辨率的宽高比
        float defaultAspect = defaultResolutionWidth / defaultResolutionHeight;
        // Orthographic half-width is size times aspect. For example, size 10 at 1080x1920 gives a
        // half-width of 5.625, so a 0.45-aspect screen needs size 12.5.
        float requiredSize = defaultSize * defaultAspect;

        // 获取当前屏幕实际分辨率的宽高比
        float screenAspect = Screen.width / (float)Screen.height;

        // 根据当前屏幕分辨率的宽高比来调整摄像机的正交大小
        float adjustedSize = requiredSize / screenAspect;
        cam.orthographicSize = adjustedSize;
    }
}
