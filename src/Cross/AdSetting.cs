namespace Cross
{
	/// <summary>
	/// Ad slots. MainManager.PlaySpecialAd(int) counts from ScreenSwitchingInterstitical, so the
	/// order of the switching slots matters.
	/// </summary>
	public enum AdSetting
	{
		ParadiseInterstitial,
		ScreenSwitchingInterstitical,
		PlaygroundSwitchingInterstitical,
		PurchaseScreenSwitchingInterstitical,
		PurchasePlaygroundSwitchingInterstitical,
		RewardInterstitial,
	}
}
