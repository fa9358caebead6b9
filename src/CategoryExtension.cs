/// <summary>
/// Category拡張用
/// </summary>
public static class CategoryExtension
{
	// マスターデータのテーブル名を取得
	public static string GetMstName(this ORMAccessSrv.Category category) {
		// Maps the enum value by position, 1 to mst_asset and 10 to mst_stage_item; other values
		// throw IndexOutOfRangeException.
		string[] mstNames = { "mst_asset", "mst_localize", "mst_building", "mst_item", "mst_recipe", "mst_cat", "mst_cat_effect", "mst_baby_care", "mst_puzzle_stage", "mst_stage_item" };
		return mstNames[(int)category - 1];
	}
}
