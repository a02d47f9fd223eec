// Stand-in for Unity's Camera, Canvas, CanvasGroup, Renderer and DynamicGI. The camera maps orthographically:
// the view is 2*orthographicSize high and Screen's aspect wide, centred on the camera, looking along its forward.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public bool orthographic { get; set; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Rotation.Apply(Rotation.Inverse(transform.rotation), position - transform.position);
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(v.x / (2f * halfWidth) + 0.5f, v.y / (2f * halfHeight) + 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 v = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + Rotation.Apply(transform.rotation, v);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        // Starts on the camera's plane under the screen point and goes along the camera's forward.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }

        public bool overrideSorting { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }

    public class Renderer : Component
    {
        private Material _material;

        // This renderer's own material, made on first use.
        public Material material
        {
            get => _material ??= new Material { name = name + " (Instance)" };
            set => _material = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public static class DynamicGI
    {
        // No lighting in the stand-in: nothing to refresh.
        public static void UpdateEnvironment()
        {
        }
    }
}
