namespace JALNEDOR.Takeover
{
	/// <summary>
	/// 引き継ぎの方法. The numbers are what the method buttons send (AccountCooperationWindow).
	/// </summary>
	public enum TakeoverType
	{
		GooglePlayGamesId,
		FacebookUserId,
		CFAccount,
	}
}
