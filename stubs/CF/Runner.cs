// Replacement for the maker's CF framework: the hidden object whose coroutines run CF's requests on the frame loop.
using System.Collections;
using UnityEngine;

namespace CF
{
    internal sealed class Runner : MonoBehaviour
    {
        static Runner instance;

        internal static void Run(IEnumerator routine)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("CF");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Runner>();
            }
            instance.StartCoroutine(routine);
        }
    }
}
