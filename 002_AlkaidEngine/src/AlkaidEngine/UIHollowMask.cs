using UnityEngine;

namespace AlkaidEngine
{
    /// <summary>
    /// A full-screen mask with a hole over TargetTransform (when HoleEnabled), for guides.
    /// </summary>
    public class UIHollowMask : MonoBehaviour
    {
        public RectTransform TargetTransform { get; set; }

        public bool HoleEnabled { get; set; }
    }
}
