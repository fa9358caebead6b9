using System.Collections.Generic;

/// <summary>
/// パズルステージのデータ. サーバーマスター mst_puzzle_stage の1行が1ステージ (id = ステージ番号)
/// </summary>
public static class StageData
{
	/// <summary>
	/// ステージデータの項目の並び. 投稿ステージ (UserStage) も同じ並び
	/// </summary>
	public enum DataOffset {
		BlockColorTotal,
		TouchTotal,
		ScoreTotal,
		Star1,
		Star2,
		TimeTotal,
		ClearBlockExistTotal,
		ClearBlockA,
		ClearBlockB,
		ClearBlockC,
		ReleaseColor1,
		ReleaseColor2,
		ReleaseColor3,
		ReleaseColor4,
		ReleaseColor5,
		ReleaseColor6,
		Blocks,
		Total
	}

	// イベントのエンドレスステージ中
	public static bool EndlessEventFlag = false;

	// 投稿ステージを遊ぶ間のデータ. nullならマスターのステージ
	public static string[] userStage = null;

	private static List<string[]> stageList = null;
	private static ORMAccessSrv source = null;

	public static int stageTotal
	{
		get
		{
			Load();
			return stageList.Count;
		}
	}

	/// <summary>
	/// stage は0から. 無い項目は空文字
	/// </summary>
	public static string Get(int stage, DataOffset offset)
	{
		string[] data = userStage;
		if (data == null)
		{
			Load();
			if (stage < 0 || stage >= stageList.Count)
			{
				return string.Empty;
			}
			data = stageList[stage];
		}
		return (int)offset < data.Length ? data[(int)offset] : string.Empty;
	}

	static void Load()
	{
		// Read again when the master database object changed or held no stage yet.
		ORMAccessSrv srv = SaveData.instance.oRMAccessSrv;
		if (stageList != null && stageList.Count > 0 && source == srv)
		{
			return;
		}
		source = srv;
		stageList = new List<string[]>();
		List<Mst_Srv> list = srv.GetMstSrv(ORMAccessSrv.Category.PuzzleStage);
		list.Sort((a, b) => a.id.CompareTo(b.id));
		for (int i = 0; i < list.Count; i++)
		{
			stageList.Add(list[i].GetSplitData());
		}
	}
}
