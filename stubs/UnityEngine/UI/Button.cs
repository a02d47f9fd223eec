// Stand-in for Unity's UI Button: its onClick event (a click is onClick.Invoke() on an active, enabled, interactable button).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}
