// Stand-in for Unity's AnimationCurve and Keyframe: a curve through keys, Hermite-interpolated with the keys' tangents.
namespace UnityEngine
{
    public struct Keyframe
    {
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    /// <summary>
    /// The array passed in is kept as is, so later changes to it change this curve; Unity copies
    /// the keys.
    /// </summary>
    public class AnimationCurve
    {
        private readonly Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = keys ?? new Keyframe[0];
        }

        // Before the first key and after the last the curve holds the end values.
        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
            {
                return 0f;
            }
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            for (int i = 1; i < _keys.Length; i++)
            {
                Keyframe k0 = _keys[i - 1];
                Keyframe k1 = _keys[i];
                if (time > k1.time)
                {
                    continue;
                }
                float span = k1.time - k0.time;
                float s = (time - k0.time) / span;
                float s2 = s * s;
                float s3 = s2 * s;
                return (2f * s3 - 3f * s2 + 1f) * k0.value
                    + (s3 - 2f * s2 + s) * span * k0.outTangent
                    + (-2f * s3 + 3f * s2) * k1.value
                    + (s3 - s2) * span * k1.inTangent;
            }
            return _keys[_keys.Length - 1].value;
        }
    }
}
