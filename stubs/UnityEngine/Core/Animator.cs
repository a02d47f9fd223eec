// Stand-in for Unity's Animator: it keeps the state last played or cross-faded; every state lasts one second.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private int _state;

        // FNV-1a: a fixed hash of the name.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public void Play(string stateName)
        {
            Play(StringToHash(stateName));
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _state = stateNameHash;
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1)
        {
            _state = stateHashName;
        }

        // Stops playback of a recording; nothing is recorded in the stand-in.
        public void StopPlayback()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_state, 1f);
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int shortNameHash, float length)
        {
            this.shortNameHash = shortNameHash;
            this.length = length;
        }

        public int shortNameHash { get; }

        public float length { get; }
    }
}
