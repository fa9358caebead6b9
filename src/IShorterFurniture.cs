/// <summary>
/// ダイヤで待ち時間を短縮できる家具 (ShorterWorkingWindow から使う).
/// </summary>
public interface IShorterFurniture
{
	/// <summary>
	/// Read-only views of the furniture's master row, placed building and owned user item.
	/// </summary>
	Mst_Building MstBuilding { get; }
	SaveData.BuildingItem BuildingItem { get; }
	Tbl_User_Item UserItem { get; }
	int GetShorteningValue();
	void SuccessShortening();
}
