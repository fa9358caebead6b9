// Stand-in for the Unity engine: UnityEngine.Video.VideoPlayer, the members the native ad window uses.
// Nothing is shown: Prepare reports prepareCompleted at the end of the frame, and Play plays a clip of no
// length, reporting loopPointReached at the end of the frame.
using System;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        Action due;

        public string url { get; set; }
        public RenderTexture targetTexture { get; set; }

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        public void Prepare() { Later(() => prepareCompleted?.Invoke(this)); }
        public void Play() { Later(() => loopPointReached?.Invoke(this)); }
        public void Stop() { Cancel(); }

        void Later(Action action)
        {
            Cancel();
            due = action;
            EngineHost.FrameEnded += Fire;
        }

        void Cancel()
        {
            EngineHost.FrameEnded -= Fire;
            due = null;
        }

        void Fire()
        {
            Action a = due;
            Cancel();
            if (this != null) a?.Invoke();
        }
    }
}
