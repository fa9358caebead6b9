// Stand-in for the Unity engine: UnityEngine.AudioClip, a sound asset (silent: nothing is played here).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
