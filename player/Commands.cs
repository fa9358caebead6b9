// The start's typed commands: frames, send, key, touch, tree, scene, quit (DESIGN.md, "The start").
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Commands
{
    /// <summary>Runs one command line; returns false on quit.</summary>
    public static bool Run(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
        switch (parts[0])
        {
            case "frames":
                EngineHost.RunFrames(parts.Length > 1 ? int.Parse(parts[1]) : 1);
                break;
            case "send":
                GameObject target = FindPath(parts[1]);
                // A name may hold spaces (the game names list rows "GuildInfo 0"): then the path
                // is the longest run of words that names an object, and the method follows it.
                if (target == null && parts.Length > 2)
                {
                    string rest = line.Trim().Substring(parts[0].Length).Trim();
                    for (int end = rest.LastIndexOf(' '); target == null && end > 0; end = rest.LastIndexOf(' ', end - 1))
                    {
                        if ((target = FindPath(rest.Substring(0, end))) == null) continue;
                        string[] call = rest.Substring(end).Trim().Split(new[] { ' ' }, 2);
                        parts = call.Length > 1 ? new[] { "send", rest.Substring(0, end), call[0], call[1] } : new[] { "send", rest.Substring(0, end), call[0] };
                    }
                }
                if (target == null) { output.WriteLine("no object at " + parts[1]); break; }
                if (parts.Length > 3) target.SendMessage(parts[2], Argument(target, parts[2], parts[3]), SendMessageOptions.DontRequireReceiver);
                else target.SendMessage(parts[2], SendMessageOptions.DontRequireReceiver);
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
                EngineHost.RunFrames(1);
                break;
            case "touch":
                // A finger at X Y on the screen until the end of the coming frame, moving unless a
                // phase (Began, Moved, Stationary, Ended) is named.
                Input.SetTouches(new Touch
                {
                    position = new Vector2(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture)),
                    phase = parts.Length > 3 ? (TouchPhase)Enum.Parse(typeof(TouchPhase), parts[3], true) : TouchPhase.Moved,
                });
                break;
            case "tree":
                if (parts.Length > 1)
                {
                    GameObject root = FindPath(parts[1]) ?? FindPath(line.Trim().Substring(parts[0].Length));
                    if (root == null) output.WriteLine("no object at " + parts[1]);
                    else output.Write(Tree(root.transform, 0));
                }
                else foreach (GameObject go in EngineHost.RootObjects()) output.Write(Tree(go.transform, 0));
                break;
            case "scene":
                output.WriteLine(SceneManager.GetActiveScene().name);
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                break;
        }
        return true;
    }

    /// <summary>The object at a path of names from a root, inactive ones included; "name[i]" is the
    /// i-th (from 0) of the objects of that name at that place, as copies of a list item share one.</summary>
    public static GameObject FindPath(string path)
    {
        Transform found = null;
        foreach (string part in path.Trim('/').Split('/'))
        {
            string name = part;
            int index = 0;
            int open = part.LastIndexOf('[');
            if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index)) name = part.Substring(0, open);
            Transform next = null;
            foreach (Transform t in found == null ? Array.ConvertAll(EngineHost.RootObjects(), g => g.transform) : Children(found))
                if (t.gameObject.name == name && index-- == 0) { next = t; break; }
            if (next == null) return null;
            found = next;
        }
        return found == null ? null : found.gameObject;
    }

    static Transform[] Children(Transform parent)
    {
        Transform[] children = new Transform[parent.childCount];
        for (int i = 0; i < children.Length; i++) children[i] = parent.GetChild(i);
        return children;
    }

    /// <summary>The argument as the receiver takes it: a number or choice that a button carries in
    /// the scene (an NGUI parameter) is typed as text, and is converted when no method of that name
    /// takes text.</summary>
    static object Argument(GameObject target, string method, string text)
    {
        Type typed = null;
        foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (System.Reflection.MethodInfo m in t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (m.Name != method || m.GetParameters().Length != 1) continue;
                    Type p = m.GetParameters()[0].ParameterType;
                    if (p.IsAssignableFrom(typeof(string))) return text;
                    if (typed == null && (p.IsPrimitive || p.IsEnum)) typed = p;
                }
        if (typed == null) return text;
        return typed.IsEnum ? Enum.Parse(typed, text, true) : Convert.ChangeType(text, typed, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The hierarchy with active flags, label texts and sprite names.</summary>
    public static string Tree(Transform t, int depth)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(' ', depth * 2).Append(t.gameObject.activeSelf ? "+ " : "- ").Append(t.gameObject.name);
        UILabel label = t.GetComponent<UILabel>();
        if (label != null) sb.Append(" \"").Append(label.text).Append('"');
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null) sb.Append(" [").Append(sprite.spriteName).Append(']');
        sb.AppendLine();
        foreach (Transform child in t) sb.Append(Tree(child, depth + 1));
        return sb.ToString();
    }
}
