/// <summary>
/// セール・特典で配る品物.
/// </summary>
public static class SaleManager
{
	/// <summary>
	/// 品物1件: what kind, which one and how many.
	/// </summary>
	public class ItemInfo
	{
		public BuyDiamondWindow.Category category;
		public int itemNo;
		public int itemNum;

		public ItemInfo(BuyDiamondWindow.Category category, int itemNo, int itemNum)
		{
			this.category = category;
			this.itemNo = itemNo;
			this.itemNum = itemNum;
		}
	}
}
