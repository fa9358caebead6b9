// Replacement for the iTween plug-in: iTween, a component on the moved GameObject that moves, scales or rotates it
// over frames with easing and then sends its oncomplete message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these twelve of iTween's ease names exist here, so any other name given as easetype
    /// makes Enum.Parse throw.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeInCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInCirc,
        easeOutCirc,
        easeOutExpo,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeOutBounce,
    }

    enum Kind { Move, Scale, Rotate }

    Kind kind;
    Hashtable args;
    bool isLocal;
    EaseType ease = EaseType.easeOutExpo;
    float time = 1f;
    float delay;
    float elapsed;
    bool begun;
    bool stopped;
    Vector3 start;
    Vector3 end;
    Vector3[] path;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0) { Debug.LogError("iTween: Hash requires an even number of arguments"); return null; }
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }
    public static void RotateFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, true); }

    /// <summary>
    /// Only the time, delay, easetype, islocal, x, y, z, whole-value, path and oncomplete keys are
    /// read; iTween's speed, looptype and ignoretimescale arguments are ignored here.
    /// </summary>
    static void Launch(GameObject target, Hashtable args, Kind kind, bool from)
    {
        if (target == null || args == null) return;
        Hashtable lower = new Hashtable();
        foreach (DictionaryEntry e in args) lower[e.Key.ToString().ToLowerInvariant()] = e.Value;

        // A new tween of the same kind replaces the one running on that object.
        foreach (iTween old in target.GetComponents<iTween>())
            if (old.kind == kind && !old.stopped) { old.stopped = true; Destroy(old); }

        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = lower;
        tween.isLocal = lower.ContainsKey("islocal") && Convert.ToBoolean(lower["islocal"]);
        if (lower.ContainsKey("time")) tween.time = Convert.ToSingle(lower["time"]);
        if (lower.ContainsKey("delay")) tween.delay = Convert.ToSingle(lower["delay"]);
        if (lower.ContainsKey("easetype"))
        {
            object e = lower["easetype"];
            tween.ease = e is EaseType et ? et : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
        }
        if (from)
        {
            // The object jumps to the given value at once and tweens back to where it was.
            Vector3 current = tween.Current();
            tween.Set(tween.Target(current));
            tween.end = current;
            tween.start = tween.Current();
            tween.begun = true;
        }
    }

    Vector3 Current()
    {
        switch (kind)
        {
            case Kind.Move: return isLocal ? transform.localPosition : transform.position;
            case Kind.Scale: return transform.localScale;
            default: return isLocal ? transform.localEulerAngles : transform.eulerAngles;
        }
    }

    void Set(Vector3 value)
    {
        switch (kind)
        {
            case Kind.Move: if (isLocal) transform.localPosition = value; else transform.position = value; break;
            case Kind.Scale: transform.localScale = value; break;
            default: if (isLocal) transform.localEulerAngles = value; else transform.eulerAngles = value; break;
        }
    }

    Vector3 Target(Vector3 current)
    {
        string whole = kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : "rotation";
        if (args.ContainsKey(whole))
        {
            object v = args[whole];
            if (v is Transform t)
                return kind == Kind.Move ? (isLocal ? t.localPosition : t.position) : kind == Kind.Scale ? t.localScale : (isLocal ? t.localEulerAngles : t.eulerAngles);
            return (Vector3)v;
        }
        Vector3 result = current;
        if (args.ContainsKey("x")) result.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) result.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) result.z = Convert.ToSingle(args["z"]);
        return result;
    }

    void Begin()
    {
        begun = true;
        start = Current();
        if (kind == Kind.Move && args.ContainsKey("path"))
        {
            // The move goes from where the object is through each point of the path.
            object p = args["path"];
            Vector3[] points = p as Vector3[];
            if (p is Transform[] ts) { points = new Vector3[ts.Length]; for (int i = 0; i < ts.Length; i++) points[i] = isLocal ? ts[i].localPosition : ts[i].position; }
            path = new Vector3[points.Length + 1];
            path[0] = start;
            Array.Copy(points, 0, path, 1, points.Length);
            end = path[path.Length - 1];
        }
        else end = Target(start);
    }

    void Update()
    {
        if (stopped) return;
        if (delay > 0f) { delay -= Time.deltaTime; return; }
        if (!begun) Begin();
        elapsed += Time.deltaTime;
        float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
        float e = t >= 1f ? 1f : Ease(ease, t);
        // Rotations lerp the Euler angles directly, so from 350 to 10 degrees the object turns
        // back through 340, where iTween's RotateTo turns the shorter 20.
        Set(path != null ? PathPoint(e) : Vector3.LerpUnclamped(start, end, e));
        if (t >= 1f) Finish();
    }

    void Finish()
    {
        stopped = true;
        Destroy(this);
        if (!args.ContainsKey("oncomplete")) return;
        GameObject receiver = args["oncompletetarget"] as GameObject;
        if (!args.ContainsKey("oncompletetarget")) receiver = gameObject;
        if (receiver == null) return;
        receiver.SendMessage(args["oncomplete"].ToString(), args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
    }

    // A Catmull-Rom curve through the path points, each section taking an equal share of the time.
    Vector3 PathPoint(float t)
    {
        int sections = path.Length - 1;
        if (sections < 1) return path[0];
        float scaled = Mathf.Clamp(t, 0f, 1f) * sections;
        int i = Math.Min((int)scaled, sections - 1);
        float u = scaled - i;
        // The end sections reuse the first and last points as their outer control points, where
        // iTween extrapolates a point beyond each end, so the curve bends differently near its
        // ends.
        Vector3 p0 = path[Math.Max(i - 1, 0)], p1 = path[i], p2 = path[i + 1], p3 = path[Math.Min(i + 2, sections)];
        return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
    }

    static float Ease(EaseType type, float t)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
        switch (type)
        {
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
            case EaseType.easeInQuart: return t * t * t * t;
            case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(1f - t * t);
            case EaseType.easeOutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInBack: return c3 * t * t * t - c1 * t * t;
            case EaseType.easeOutBack: return 1f + c3 * Mathf.Pow(t - 1f, 3f) + c1 * Mathf.Pow(t - 1f, 2f);
            case EaseType.easeInOutBack:
                return t < 0.5f
                    ? Mathf.Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2) / 2f
                    : (Mathf.Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
            case EaseType.easeOutBounce:
                const float n = 7.5625f, d = 2.75f;
                if (t < 1f / d) return n * t * t;
                if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                t -= 2.625f / d; return n * t * t + 0.984375f;
            default: return t;
        }
    }
}
