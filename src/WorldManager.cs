/*
 * Keeps the 1-based number of the stage being played and reads the star lists held in SaveData.
 * The list for a Mode has an entry for each saved stage, at index number - 1. Its count is used as
 * the cleared count and its sum as the stars earned.
 */
using System.Collections.Generic;

/// <summary>
/// パズルのワールド. 遊ぶステージ番号と、ステージごとの星
/// </summary>
public static class WorldManager
{
	/// <summary>
	/// 星を数えるステージの種類 (SaveDataの星のリスト)
	/// </summary>
	public enum Mode
	{
		Normal,		// data.stageStars
		Difficult,	// stageStarsData.difficult
		Event,		// stageStarsData.eventStage1
	}

	/// <summary>
	/// ワールドの遊び方
	/// </summary>
	public enum WorldMode
	{
		Normal,	// ステージマップの通常ワールド
		stage,	// 会話イベント (TalkEvent) のあるストーリー
	}

	public static WorldMode worldMode = WorldMode.Normal;

	// テスト用ユーザー. サーバーにはクリア数0で送る
	public static bool DebugUser = false;

	// 1ワールドのステージ数 (ステージマップ1枚分)
	private const int WorldStageMax = 400;

	/// <summary>
	/// Starts at stage 1 until a selection sets it.
	/// </summary>
	private static int stageNumber = 1;

	/// <summary>
	/// 1から始まるステージ番号
	/// </summary>
	public static int GetStageNumber()
	{
		return stageNumber;
	}

	public static void SetStageNumber(int stageNumber)
	{
		WorldManager.stageNumber = stageNumber;
	}

	public static int GetWorldNumber()
	{
		// Stages 1 to 400 are world 0; for example, stage 401 gives 400 / 400 = 1.
		return (stageNumber - 1) / WorldStageMax;
	}

	public static int GetStageTotal()
	{
		return StageData.stageTotal;
	}

	/// <summary>
	/// 遊んだステージの星. 番号-1の位置、数はクリアしたステージ数
	/// </summary>
	public static List<int> GetStageStars()
	{
		return GetStageStars(Mode.Normal);
	}

	public static int GetStageStarsCount()
	{
		return GetStageStars().Count;
	}

	public static int getStageStarsNum(Mode mode)
	{
		int num = 0;
		List<int> stageStars = GetStageStars(mode);
		for (int i = 0; i < stageStars.Count; i++)
		{
			num += stageStars[i];
		}
		return num;
	}

	public static int getStageStarsNumAll()
	{
		// Adds the stars of all three Mode lists.
		return getStageStarsNum(Mode.Normal) + getStageStarsNum(Mode.Difficult) + getStageStarsNum(Mode.Event);
	}

	static List<int> GetStageStars(Mode mode)
	{
		switch (mode)
		{
		case Mode.Difficult:
			return SaveData.instance.stageStarsData.difficult;
		case Mode.Event:
			return SaveData.instance.stageStarsData.eventStage1;
		}
		// Normal, and any value not matched above, reads data.stageStars.
		return SaveData.instance.data.stageStars;
	}
}
