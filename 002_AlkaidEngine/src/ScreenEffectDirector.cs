/*
 * Shows this object when the camera size is 12 or more and hides it below 12. It follows
 * CameraSizeChange events from Start until OnDestroy unsubscribes.
 */
using AlkaidEngine;
using UnityEngine;

public class ScreenEffectDirector : MonoBehaviour
{
    private const int Max_Camera_Size = 12;
    /// <summary>
    /// Cached visibility, passed by ref to the SetActive overload along with each target state.
    /// </summary>
    private bool _visible = true;
    
    void Start()
    {
        GameEvent.AddEventListener<float>(AppEvent.CameraSizeChange, RefreshEffectState);
    }

    void OnDestroy()
    {
        GameEvent.RemoveEventListener<float>(AppEvent.CameraSizeChange, RefreshEffectState);
    }
    
    private void RefreshEffectState(float size)
    {
        if (size < Max_Camera_Size)
        {
            gameObject.SetActive(false, ref _visible);
        }
        else
        {
            gameObject.SetActive(true, ref _visible);
        }
    }
}
