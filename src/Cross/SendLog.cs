namespace Cross
{
	/// <summary>
	/// Codes of the purchase log the game sends (BuyDiamondWindow.SendUserItemsData).
	/// </summary>
	public static class SendLog
	{
		/// <summary>
		/// SKU categories; the values are the numbers the server stores.
		/// </summary>
		public enum SkuCategoryIndex
		{
			Sticker = 98,
		}
	}
}
