namespace JALNEDOR.GoogleAnalytics {
    /// <summary>
    /// The hidden component whose coroutines send GoogleAnalyticsManager's hits.
    /// </summary>
    public class GoogleAnalyticsThread : UnityEngine.MonoBehaviour {
    }
}
