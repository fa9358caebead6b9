/// <summary>
/// 工房（家具の生産）.
/// </summary>
public static class WorkshopController
{
	/// <summary>
	/// 家具の状態. The values are the use_flag of the furniture's Tbl_User_Item row.
	/// </summary>
	public static class PROCESS_STATE
	{
		//建設中
		public const int CREATING = (int)ORMAccess.UseFlagType.Building;
	}
}
