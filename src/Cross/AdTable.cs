namespace Cross
{
	/// <summary>
	/// One row of the ad table: the ad id that serves a slot and whether the slot is on.
	/// </summary>
	public class AdTable
	{
		public enum Status
		{
			Disable,
			Enable,
		}

		public AdSetting adSetting;
		public int id;
		public Status status;

		public AdTable(AdSetting adSetting, int id, Status status)
		{
			this.adSetting = adSetting;
			this.id = id;
			this.status = status;
		}
	}
}
