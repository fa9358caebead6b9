// Stand-in for the Unity engine: UnityEngine.GameObject, a node of the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal int sceneHandle;
        readonly Transform trans;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            trans = new Transform();
            trans.owner = this;
            this.components.Add(trans);
            EngineHost.AddRoot(this);
            if (components != null) foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; }
        /// <summary>
        /// Any int is kept here, unlike Unity, which accepts only layers 0 to 31 and logs an error
        /// for any other value.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && selfActive && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// The tag is compared as a plain string here, so a tag that was never defined just gives
        /// false, unlike Unity, which reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool parentActive = trans.parent == null || trans.parent.gameObject.activeInHierarchy;
            if (!value && parentActive) EngineHost.Deactivate(this);
            selfActive = value;
            if (value && parentActive) EngineHost.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = AddComponentQuiet(type);
            if (c is MonoBehaviour mb && activeInHierarchy && !EngineHost.building) EngineHost.WakeBehaviour(mb);
            return c;
        }
        internal Component AddComponentQuiet(Type type)
        {
            if (type == typeof(Transform)) return trans;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            // As in Unity, a particle system always comes with its renderer.
            if (c is ParticleSystem && GetComponent<Renderer>() == null) AddComponentQuiet(typeof(Renderer));
            return c;
        }

        IEnumerable<Component> Alive()
        {
            foreach (Component c in components.ToArray()) if (!c.destroyed) yield return c;
        }

        public T GetComponent<T>() { foreach (Component c in Alive()) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (Component c in Alive()) if (type.IsInstanceOfType(c)) return c; return null; }
        public Component GetComponent(string type) { foreach (Component c in Alive()) if (c.GetType().Name == type) return c; return null; }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in Alive()) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.Alive()) if (c is T t) list.Add(t);
            foreach (Transform child in go.trans.Children()) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = trans; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in Alive()) if (c is MonoBehaviour mb) found |= Messages.Send(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                EngineHost.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        /// <summary>
        /// The options argument is ignored, so a missing receiver is never logged, unlike Unity,
        /// where RequireReceiver logs an error when no script answers.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) Messages.Send(mb, methodName, parameter);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject root in EngineHost.Roots())
            {
                if (!root.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string path = name.TrimStart('/');
                    int slash = path.IndexOf('/');
                    if (root.name != path.Substring(0, slash)) continue;
                    Transform t = root.trans.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    continue;
                }
                GameObject found = FindActive(root, name);
                if (found != null) return found;
            }
            return null;
        }
        static GameObject FindActive(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.trans.Children())
            {
                GameObject found = FindActive(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform t in EngineHost.AllTransforms(false)) if (t.gameObject.tag == tag) list.Add(t.gameObject);
            return list.ToArray();
        }
    }
}
