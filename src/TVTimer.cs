/*
 * Keeps a static count of real seconds, unaffected by time scale, advanced each frame by one
 * persistent object.
 */
using UnityEngine;

// タイムスケールのエフェクトを受けない時間計測用
public class TVTimer : MonoBehaviour
{
    private static TVTimer _instance = null;

    [RuntimeInitializeOnLoadMethod]
    public static void RuntimeInitializeOnLoad()
    {
        if (_instance == null)
        {
            var obj = new GameObject("TVTimer");
            // Survives scene loads, so the count keeps running across scenes.
            DontDestroyOnLoad(obj);
            _instance = obj.AddComponent<TVTimer>();
        }
    }

    public static float Time { get; private set; }

    void Update()
    {
        Time += UnityEngine.Time.unscaledDeltaTime;
    }

    public static void Reset()
    {
        Time = 0;
    }
}
