/// <summary>
/// ランキング画面の状態.
/// </summary>
public static class RankingManager
{
	//次にシティへ入ったときにランキングを自動で開く
	public static bool AutoOpen = false;

	//ステージセレクトからランキングへ移動したか
	public static bool stageSelectToRankingFlag = false;
}
