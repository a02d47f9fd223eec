// Stand-in for the Input System's EnhancedTouch API: the headless player has no touches.
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public struct Touch
    {
        public static ReadOnlyArray<Touch> activeTouches => new ReadOnlyArray<Touch>(new Touch[0]);
    }
}
