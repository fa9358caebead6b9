namespace Cross
{
	/// <summary>
	/// Reply of the Cross share endpoints (Url.Tweet, Url.SendMessage).
	/// </summary>
	public class UtilityJsonObject
	{
		/// <summary>How many times this player has shared, this one included.</summary>
		public int count;
	}
}
