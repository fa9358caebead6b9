// Stand-in for the Unity engine: the scene data that is not here. When a scene is built, each null
// serialized reference of a component gets a blank placeholder, as DESIGN.md describes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 12;
        const int MaxCopies = 3;
        static List<Object> inScene;
        /// <summary>Game classes the scene being built holds none of: links to them stay empty, as in that scene.</summary>
        internal static readonly HashSet<Type> absent = new HashSet<Type>();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void Fill(List<GameObject> roots)
        {
            List<Component> all = new List<Component>();
            foreach (GameObject root in roots) foreach (Component c in root.GetComponentsInChildren<Component>(true)) all.Add(c);
            inScene = new List<Object>(EngineHost.FindAll(typeof(Component), true));
            foreach (Component c in all) Fill(c, 0);
            inScene = null;
        }

        static bool IsGameType(Type t) { return t.Assembly != typeof(Object).Assembly && !t.Assembly.GetName().Name.StartsWith("Plugins"); }

        static void Fill(Component c, int depth)
        {
            if (!(c is MonoBehaviour)) { FillArt(c); return; }
            if (depth > MaxDepth) return;
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool game = IsGameType(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!(game ? Cloner.Serialized(f) : f.IsPublic && !f.IsStatic && !f.IsInitOnly)) continue;
                    if (EngineHost.LeftEmpty(c, f.Name)) continue;
                    if (!typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        if (f.GetValue(c) == null) f.SetValue(c, Blank(f.FieldType));
                        continue;
                    }
                    // A field hidden from the Inspector can't be wired in a scene: it stays empty.
                    if (f.IsDefined(typeof(HideInInspector))) continue;
                    Object current = f.GetValue(c) as Object;
                    if (current != null) continue;
                    Object made = Make(c, f.Name, f.FieldType, depth);
                    if (made != null) f.SetValue(c, made);
                }
            }
        }

        // An engine component's missing art (a sprite renderer's sprite, an audio source's clip) is a
        // blank placeholder, as the scene would have assigned one.
        static void FillArt(Component c)
        {
            foreach (PropertyInfo p in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = p.PropertyType;
                if (!p.CanWrite || !p.CanRead || p.GetIndexParameters().Length > 0 || !(t == typeof(Sprite) || t == typeof(AudioClip))) continue;
                if (p.GetValue(c) as Object == null) p.SetValue(c, Activator.CreateInstance(t));
            }
        }

        // A serialized array or list is never null in Unity, nor a serializable class such as AnimationCurve.
        static object Blank(Type type)
        {
            if (type.IsArray && type.GetArrayRank() > 1) return null;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type == typeof(string) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
            bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (!list && !type.IsSerializable && type != typeof(AnimationCurve)) return null;
            return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        }

        static Object Make(Component owner, string name, Type type, int depth)
        {
            if (type == typeof(GameObject) || type == typeof(Transform))
            {
                GameObject go = Child(owner, name);
                return type == typeof(GameObject) ? (Object)go : go.transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters || absent.Contains(type)) return null;
                // One object of a game class stands for every link to it, as a scene holds one
                // window or manager that many refer to; a template the owner copies is never one
                // that holds the owner itself, or each copy would copy itself again.
                if (IsGameType(type))
                {
                    int copies = 0;
                    foreach (Object existing in inScene)
                    {
                        if (!type.IsInstanceOfType(existing) || EngineHost.IsLinkedOnly(existing)) continue;
                        if (!Template(name) || !owner.transform.IsChildOf(((Component)existing).transform)) return existing;
                        copies++;
                    }
                    if (copies >= MaxCopies) return null;
                }
                GameObject go = Child(owner, name);
                Component made = go.AddComponentQuiet(type);
                inScene.Add(made);
                Fill(made, depth + 1);
                return made;
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            Object art = (Object)Activator.CreateInstance(type);
            art.name = name;
            return art;
        }

        static bool Template(string field)
        {
            string f = field.ToLowerInvariant();
            return f.EndsWith("base") || f.EndsWith("prefab") || f.EndsWith("origin") || f.EndsWith("original");
        }

        static GameObject Child(Component owner, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
