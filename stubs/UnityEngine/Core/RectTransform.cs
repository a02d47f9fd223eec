// Stand-in for Unity's RectTransform (every GameObject of the stand-in has one) and RectTransformUtility: anchors,
// pivot and size relative to the parent rectangle, with plain math.
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        // The rectangle in local space: its size is sizeDelta plus the anchors' share of the parent's size.
        public Rect rect
        {
            get
            {
                Vector2 size = Size;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // The pivot's position relative to the anchors' reference point in the parent rectangle.
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference;
                return new Vector2(localPosition.x - reference.x, localPosition.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference;
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
            }
        }

        private Vector2 Size
        {
            get
            {
                Vector2 parentSize = parent is RectTransform p ? p.Size : Vector2.zero;
                return new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * parentSize.x,
                    sizeDelta.y + (anchorMax.y - anchorMin.y) * parentSize.y);
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                if (!(parent is RectTransform p))
                {
                    return Vector2.zero;
                }
                Rect r = p.rect;
                return new Vector2(r.x + r.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                    r.y + r.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
            }
        }
    }

    public static class RectTransformUtility
    {
        // The point of rect's plane under the screen point, in rect's local space. With no camera (an overlay
        // canvas) screen and world coordinates are the same.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (cam == null)
            {
                world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Vector3 normal = rect.forward;
                float along = Rotation.Dot(normal, ray.direction);
                if (Math.Abs(along) < 1e-6f)
                {
                    return false;
                }
                world = ray.origin + ray.direction * (Rotation.Dot(normal, rect.position - ray.origin) / along);
            }
            localPoint = rect.ToLocal(world);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
        }
    }
}
