// Stand-in for the Unity engine: UnityEngine.AudioSource. Nothing is heard; it keeps its settings and
// counts as playing from Play until Stop or Pause, or until a non-looping clip of known length ends.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing;
        float playStart;

        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0f && Time.time - playStart >= clip.length / System.Math.Max(pitch, 0.01f)) playing = false;
                return playing;
            }
        }

        public void Play() { playing = true; playStart = Time.time; }
        public void PlayDelayed(float delay) { playing = true; playStart = Time.time + delay; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }
}
