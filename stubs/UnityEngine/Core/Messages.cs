// Stand-in for the Unity engine: finds and calls a script's message methods by name, private ones included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
            return cache[(type, name)] = list.ToArray();
        }

        internal static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name).Length > 0; }

        internal static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg, out bool found)
        {
            found = false;
            MethodInfo[] methods = Find(mb.GetType(), name);
            MethodInfo pick = null;
            // The most derived declaration wins; a call with an argument prefers a one-parameter method.
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                bool fits = ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg));
                if (hasArg ? fits : ps.Length == 0) { pick = m; break; }
                if (pick == null && (hasArg ? ps.Length == 0 : ps.Length == 1 && ps[0].IsOptional)) pick = m;
            }
            if (pick == null) return null;
            found = true;
            object[] args = pick.GetParameters().Length == 0 ? null : new object[] { hasArg ? arg : Type.Missing };
            try { return pick.Invoke(pick.IsStatic ? null : mb, args); }
            catch (TargetInvocationException e) { EngineHost.Report(e.InnerException); return null; }
        }

        // Calls a message the engine sends; an IEnumerator result runs as a coroutine, as Start may.
        internal static void Call(MonoBehaviour mb, string name)
        {
            if (!Has(mb, name)) return;
            object result = Invoke(mb, name, null, false, out bool found);
            // Any message that returns an IEnumerator is run as a coroutine here, Awake and Update
            // included. Unity runs only some messages, such as Start, as coroutines and reports an
            // error for an Update that is one.
            if (result is IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
        }

        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            object result = Invoke(mb, name, arg, arg != null, out bool found);
            if (result is IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
            return found;
        }

        internal static string IteratorMethod(IEnumerator routine)
        {
            string n = routine.GetType().Name;
            return n.StartsWith("<") && n.IndexOf('>') > 1 ? n.Substring(1, n.IndexOf('>') - 1) : n;
        }
    }
}
