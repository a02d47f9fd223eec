// Stand-in for Unity's ScrollRect: viewport and content found as in Unity's default scroll view
// (children "Viewport" and "Viewport/Content"); the scroll position is a kept value.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform viewport => transform.Find("Viewport") as RectTransform;

        public RectTransform content => transform.Find("Viewport/Content") as RectTransform;

        // (0, 1) is the top left.
        public Vector2 normalizedPosition { get; set; } = new Vector2(0f, 1f);

        public float verticalNormalizedPosition
        {
            get => normalizedPosition.y;
            set => normalizedPosition = new Vector2(normalizedPosition.x, value);
        }
    }
}
