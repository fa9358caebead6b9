// Stand-in for the Unity engine: UnityEngine.Animator, AnimatorStateInfo and RuntimeAnimatorController.
// There are no clips: Play switches the current state by name, and the state's normalizedTime runs
// from the start time at speed over a clip length of one second, frame by frame with Time.time.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string stateName;

        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public int nameHash { get { return fullPathHash; } }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }

        public bool IsName(string name)
        {
            return stateName != null && (name == stateName || name == Animator.LayerName + stateName);
        }
    }

    public class Animator : Behaviour
    {
        internal const string LayerName = "Base Layer.";
        const float ClipLength = 1f;

        struct Param { public string name; public float value; }

        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        RuntimeAnimatorController controller;
        string state;
        float startNormalized;
        float startTime = Time.time;
        float playSpeed = 1f;
        readonly List<Param> parameters = new List<Param>();

        public static int StringToHash(string name)
        {
            byte[] b = Encoding.UTF8.GetBytes(name ?? "");
            int hash = (int)(Crc32.Update(0xFFFFFFFFu, b, 0, b.Length) ^ 0xFFFFFFFFu);
            hashNames[hash] = name;
            return hash;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; state = null; Restart(0f); }
        }

        public float speed
        {
            get { return playSpeed; }
            set { Restart(CurrentTime()); playSpeed = value; }
        }

        float CurrentTime() { return startNormalized + (Time.time - startTime) * playSpeed / ClipLength; }
        void Restart(float normalizedTime) { startNormalized = normalizedTime; startTime = Time.time; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        /// <summary>
        /// The layer here, and layerIndex in GetCurrentAnimatorStateInfo, are ignored because there
        /// is one layer only; Unity uses them to pick the layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName != null && stateName.StartsWith(LayerName)) stateName = stateName.Substring(LayerName.Length);
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == state) return;
                normalizedTime = 0f;
            }
            state = stateName;
            Restart(normalizedTime);
        }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        /// <summary>
        /// A hash plays a state only if StringToHash has already been called with that name in this
        /// run, and any other hash does nothing. Unity instead resolves hashes against the states
        /// its controller holds.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (hashNames.TryGetValue(stateNameHash, out string stateName)) Play(stateName, layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (state == null) return new AnimatorStateInfo { normalizedTime = CurrentTime(), length = ClipLength, speed = playSpeed };
            return new AnimatorStateInfo
            {
                stateName = state,
                fullPathHash = StringToHash(LayerName + state),
                shortNameHash = StringToHash(state),
                normalizedTime = CurrentTime(),
                length = ClipLength,
                speed = playSpeed
            };
        }

        /// <summary>
        /// Any name is stored, and a new parameter is added if needed; Unity only sets parameters
        /// that its controller defines and warns on others.
        /// </summary>
        public void SetFloat(string name, float value)
        {
            int i = parameters.FindIndex(p => p.name == name);
            if (i >= 0) parameters[i] = new Param { name = name, value = value };
            else parameters.Add(new Param { name = name, value = value });
        }

        public float GetFloat(string name)
        {
            int i = parameters.FindIndex(p => p.name == name);
            return i >= 0 ? parameters[i].value : 0f;
        }
    }
}
