// Stand-in for the Unity engine: UnityEngine.MonoBehaviour, a script with messages, coroutines and invokes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<EngineHost.Invocation> invokes = new List<EngineHost.Invocation>();

        internal void SendEnable() { enableSent = true; Messages.Call(this, "OnEnable"); }
        internal void SendDisable() { enableSent = false; Messages.Call(this, "OnDisable"); }

        /// <summary>
        /// The game object's state is not checked here, so a coroutine starts even on an inactive
        /// object, unlike Unity, which refuses to start it and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Messages.Invoke(this, methodName, value, value != null, out bool found);
            return result is IEnumerator e ? StartCoroutine(e) : null;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.Routine == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.MethodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { invokes.Add(new EngineHost.Invocation(methodName, Time.time + time)); }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
        public bool IsInvoking() { return invokes.Count > 0; }
        public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal object waitFor;
        internal float resumeTime;
        internal int lastFrame;
        internal bool finished;
        internal IEnumerator Routine { get; }
        internal string MethodName { get; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            MethodName = Messages.IteratorMethod(routine);
            stack.Push(routine);
        }

        internal void Stop() { finished = true; owner.coroutines.Remove(this); }

        internal void Step()
        {
            lastFrame = Time.frameCount;
            while (!finished && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (System.Exception e) { EngineHost.Report(e); Stop(); return; }
                if (!moved) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitFor = y;
                if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                if (y is WaitForSecondsRealtime r) resumeTime = Time.realtimeSinceStartup + r.seconds;
                return;
            }
            Stop();
        }

        internal bool Ready(bool endOfFrame)
        {
            if (finished || lastFrame == Time.frameCount && !endOfFrame) return false;
            if (waitFor is WaitForEndOfFrame) return endOfFrame && lastFrame <= Time.frameCount;
            if (endOfFrame) return false;
            switch (waitFor)
            {
                case WaitForSeconds _: return Time.time >= resumeTime;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= resumeTime;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.finished;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        /// <summary>
        /// keepWaiting is always false in this stub, unlike Unity, where it stays true until the
        /// seconds have passed. Coroutine.Ready tests resumeTime for this type instead, before it
        /// reaches the CustomYieldInstruction case.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly System.Func<bool> predicate;
        public WaitUntil(System.Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly System.Func<bool> predicate;
        public WaitWhile(System.Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event System.Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; progress = 1f; completed?.Invoke(this); }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime { get { return EngineHost.FrameStep; } }
        /// <summary>
        /// deltaTime is the fixed FrameStep times timeScale, and smoothDeltaTime and
        /// realtimeSinceStartup only repeat deltaTime and unscaledTime. Unity measures real frame
        /// times, smooths them and reads the real clock.
        /// </summary>
        public static float deltaTime { get { return EngineHost.FrameStep * timeScale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }
    }
}
