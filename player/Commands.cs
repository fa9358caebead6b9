// The start's typed commands: frames, send, key, tree, scene, quit (DESIGN.md, "The start").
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
                if (parts.Length > 3) target.SendMessage(parts[2], parts[3], SendMessageOptions.DontRequireReceiver);
                else target.SendMessage(parts[2], SendMessageOptions.DontRequireReceiver);
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
                EngineHost.RunFrames(1);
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

    /// <summary>The object at a path of names from a root, inactive ones included.</summary>
    public static GameObject FindPath(string path)
    {
        string[] names = path.Trim('/').Split(new[] { '/' }, 2);
        foreach (GameObject go in EngineHost.RootObjects())
        {
            if (go.name != names[0]) continue;
            if (names.Length == 1) return go;
            Transform t = go.transform.Find(names[1]);
            if (t != null) return t.gameObject;
        }
        return null;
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
