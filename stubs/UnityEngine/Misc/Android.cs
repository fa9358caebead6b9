// Stand-in for the Unity engine: UnityEngine.AndroidJavaObject and AndroidJavaClass. There is no Java
// side here: every call does nothing and every value read is the type's default, except that a Java
// object asked for is a blank AndroidJavaObject, so chained calls run on.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected readonly string className;

        static T Value<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Value<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Value<T>(methodName); }
        public T Get<T>(string fieldName) { return Value<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Value<T>(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
