using UnityEngine;

namespace Cross.Android.Analytics
{
	/// <summary>
	/// Analytics. There is no analytics service here: each event is printed on one line.
	/// </summary>
	public static class AnalyticsManager
	{
		public static void SendScreenView(string screenName)
		{
			Debug.Log("[analytics] screen " + screenName);
		}
	}
}
