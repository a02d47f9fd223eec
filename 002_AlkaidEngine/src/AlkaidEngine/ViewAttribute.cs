using System;

namespace AlkaidEngine
{
    /// <summary>
    /// The UI layers, bottom to top. Each layer is a canvas under the UI root (Normal, Popup, Tips, Top).
    /// </summary>
    public enum UILayer
    {
        Normal = 1,
        Popup = 2,
        Tips = 3,
        Top = 4,
    }

    /// <summary>
    /// How UIModule shows a view: its layer, its prefab (the view's class name when none is given) and
    /// whether it is full-screen (it hides the views below it). The sorting order is not used: the views of a
    /// layer stack in the order they are shown, so a view opens above the one it is opened from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewAttribute : Attribute
    {
        public UILayer Layer { get; }
        public string Location { get; }
        public bool IsFullScreen { get; }

        public ViewAttribute(UILayer layer, string location, bool isFullScreenView = false, int sortingOrder = 0,
            bool followInputFocus = false, bool blockInput = false)
        {
            Layer = layer;
            Location = location;
            IsFullScreen = isFullScreenView;
        }

        public ViewAttribute(int layer, int sortingOrder, bool isGroup = false)
            : this((UILayer)layer, null, false, sortingOrder)
        {
        }
    }
}
