/// <summary>
/// 通知バッジの種類.
/// </summary>
public enum UINoticeType
{
	Mission,
	Album,
	Present,
	Showroom,
	Shop,
	Collection,
	CatEffect,
	Babyroom,
}
