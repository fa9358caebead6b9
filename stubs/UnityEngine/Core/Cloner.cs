// Stand-in for the Unity engine: Object.Instantiate, a deep copy of a GameObject and its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool deferWake = false)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = EngineHost.building;
            EngineHost.building = true;
            GameObject root;
            try
            {
                root = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                root.name = source.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            }
            finally { EngineHost.building = wasBuilding; }
            if (!deferWake) Wake(root.transform);
            return map[original];
        }

        internal static void Wake(Transform root)
        {
            if (root != null && !EngineHost.building && root.gameObject.activeInHierarchy) EngineHost.Activate(root.gameObject);
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.selfActive = src.selfActive;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = go.AddComponentQuiet(c.GetType());
            foreach (Transform child in src.transform.Children())
            {
                GameObject copy = CloneTree(child.gameObject, map);
                copy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static bool IsGameType(Type t) { return t.Assembly != typeof(Object).Assembly && !t.Assembly.GetName().Name.StartsWith("Plugins"); }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool game = IsGameType(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    // Engine and plug-in components get every instance field copied, private ones
                    // too, where Unity copies only their serialized state into the new object.
                    if (game ? !Serialized(f) : f.IsStatic || f.IsLiteral) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, game, 0));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool game, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || v is Delegate || depth > 6) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, game, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) copy.Add(CopyValue(e, map, game, depth + 1));
                return copy;
            }
            // Every field of a [Serializable] object is copied, private ones included, while Unity
            // copies only its public and [SerializeField] fields.
            if (t.IsSerializable && !(v is IDictionary))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Fields))
                        if (!f.IsStatic && !f.IsLiteral) f.SetValue(copy, CopyValue(f.GetValue(v), map, game, depth + 1));
                return copy;
            }
            // Dictionaries and other types that are not serializable come back as the same object,
            // so original and clone share them; Unity does not serialize them and leaves the
            // clone's field at its initial value.
            return v;
        }
    }

    static class RuntimeHelpers
    {
        internal static object GetUninitializedObject(Type t) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
    }
}
