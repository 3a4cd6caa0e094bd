// Stand-in for the Unity engine: AudioClip and AudioSource (values kept, nothing played).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        public void Play()
        {
            // Nothing plays, so isPlaying stays true until Stop is called.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
