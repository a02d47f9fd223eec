// Stand-in for Unity's PlayableDirector. No timeline asset is loaded (art is missing), so every director holds a
// placeholder timeline of a fixed length, which the game awaits; playing it shows nothing, like other animation here.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        private const double PlaceholderDuration = 1.0;

        public double duration => PlaceholderDuration;

        public void Play()
        {
        }
    }
}
