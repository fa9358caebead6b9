using UnityEngine;

/// <summary>
/// AdMobバナー（iOS）. Only the banner's shown state is kept and logged.
/// </summary>
public class GoogleMobileAdScript : MonoBehaviour
{
	private bool bannerActive = false;

	public void SetBannerActive(bool active)
	{
		if (bannerActive == active)
		{
			return;
		}
		bannerActive = active;
		Debug.Log("[admob] banner " + (active ? "shown" : "hidden"));
	}
}
