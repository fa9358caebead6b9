using UnityEngine;

/// <summary>
/// AppsFlyer計測. Events are logged, one line each.
/// </summary>
public static class AppsFlyerCustom
{
	private const string Currency = "JPY";

	/// <summary>
	/// 課金イベント（円）.
	/// </summary>
	public static void Purchase(int price)
	{
		Debug.Log("[appsflyer] af_purchase revenue=" + price + " currency=" + Currency);
	}
}
