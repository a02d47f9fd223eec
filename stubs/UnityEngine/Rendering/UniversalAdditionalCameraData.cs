// Stand-in for URP's UniversalAdditionalCameraData: the camera stack is a kept list (nothing renders).
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public List<Camera> cameraStack { get; } = new List<Camera>();
    }
}
