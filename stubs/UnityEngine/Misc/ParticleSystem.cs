// Stand-in for the Unity engine: UnityEngine.ParticleSystem. No particles are drawn; a played system
// emits for duration seconds and counts as playing until its last particles' lifetime is over.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;
        float playStart;
        float pausedTime;

        public float duration { get; set; } = 1f;
        public bool loop { get; set; }
        public float startLifetime { get; set; } = 1f;

        float Elapsed { get { return playing ? Time.time - playStart : pausedTime; } }

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && Time.time - playStart >= duration + startLifetime) playing = false;
                return playing;
            }
        }

        public float time
        {
            get
            {
                float t = Elapsed;
                if (loop && duration > 0f) return t % duration;
                return t < duration ? t : duration;
            }
        }

        public void Play()
        {
            if (isPlaying) return;
            playing = true;
            playStart = Time.time - pausedTime;
            pausedTime = 0f;
        }

        public void Stop() { playing = false; pausedTime = 0f; }
        public void Clear() { }

        // Fast-forwards to t seconds and pauses there, as Unity does.
        public void Simulate(float t) { playing = false; pausedTime = t; }
    }
}
