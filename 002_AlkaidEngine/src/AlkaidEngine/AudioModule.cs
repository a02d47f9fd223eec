namespace AlkaidEngine
{
    public enum AudioType
    {
        Effect,
        Sound,
        Voice,
        Bgm,
    }

    /// <summary>
    /// Sound playback. This build has no sound device, so nothing is played.
    /// </summary>
    public class AudioModule
    {
        public void Play(AudioType type, string location, bool loop = false, float volume = 1f, bool isAsync = false,
            bool inPool = false)
        {
        }

        public void StopAll(bool fadeout)
        {
        }
    }
}
