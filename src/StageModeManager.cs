/*
 * Runs one puzzle play. Create reads the stage's star scores, colour counts and time limit, hooks
 * CheckRelease into the block manager and starts. Each block release, and a timer that has run out
 * (seen in Update), goes through CheckFinish, which may end the play through Finish. Finish stops
 * blocks and timer, works out stars from the score, saves them only when they improve, and opens
 * the result window. The static flags decide whether the result is kept and where.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// パズル1回のプレイ. ステージデータからミッションと制限を読み、終わりを判定して星を出し、結果を保存する
/// </summary>
public class StageModeManager : MonoBehaviour
{
	// バトル中 (一時停止しない、星は残さない)
	public static bool BattleFlag = false;
	// ギルド戦中 (星は残さない)
	public static bool GuildFlag = false;
	// ステージ作成中
	public static bool CreateFlag = false;
	// 作成したステージのお試しプレイ. クリアは作成ステージ (Game_Mode 100) に残す
	public static bool TryFlag = false;
	// ショップを開く前のバナーの強制非表示. BuyCheckWindowがバナーを隠すときに入れ、プレイ開始で戻す
	public static bool StageAdForceHide
	{
		get { return stageAdForceHide; }
		set
		{
			stageAdForceHide = value;
			// Any write, even false, marks the banner as changed, so the next Create sets it back.
			bannerHidden = true;
		}
	}
	private static bool stageAdForceHide = false;
	private static bool bannerHidden = false;

	public BlockManager blockManager;
	public TimeGauge timeGauge;
	public Score score;
	public GameManager gameManager;
	public MissionWindow missionWindow;
	public ResultWindow resultWindow;
	public StarManager starManager;

	// 色ごとの残り消去数 (ミッション)
	[HideInInspector] public List<int> colorRestTotals = new List<int>();
	// 星1、星2、星3の点数. 星1が0より大きければ点数がミッション
	[HideInInspector] public int scoreStar1;
	[HideInInspector] public int scoreStar2;
	[HideInInspector] public int scoreStar3;
	// 花の種類ごとのミッション
	[HideInInspector] public bool ColorFlower;
	// ReadyWindowで選んだのが前のステージ、チャレンジステージか
	[HideInInspector] public bool oldStagePlay;
	[HideInInspector] public bool challengeStagePlay;
	[HideInInspector] public int stars;

	private bool playing;
	// 点数以外のミッションがある
	private bool mission;

	void OnDestroy()
	{
		// A posted stage is played once; the next Stage scene plays the master stages again.
		StageData.userStage = null;
	}

	void Update()
	{
		if (playing && timeGauge.maxTime > 0f && timeGauge.restTime <= 0f)
		{
			CheckFinish();
		}
	}

	/// <summary>
	/// ReadyWindow.Playから. WorldManagerのステージを作って始める
	/// </summary>
	public void Create()
	{
		// StageData is read from index 0, while stage numbers start at 1.
		int stage = WorldManager.GetStageNumber() - 1;
		scoreStar1 = GetData(stage, StageData.DataOffset.Star1);
		scoreStar2 = GetData(stage, StageData.DataOffset.Star2);
		// The third-star score is read from the ScoreTotal field.
		scoreStar3 = GetData(stage, StageData.DataOffset.ScoreTotal);
		colorRestTotals.Clear();
		for (int i = 0; i < BlockManager.ColorMax; i++)
		{
			colorRestTotals.Add(GetData(stage, StageData.DataOffset.ReleaseColor1 + i));
		}

		// Removing before adding keeps a repeated Create from registering the callback twice.
		blockManager.blockReleaseFuncs.Remove(CheckRelease);
		blockManager.blockReleaseFuncs.Add(CheckRelease);
		blockManager.Init();
		ColorFlower = blockManager.flowerNeeds[1] > 0 || blockManager.flowerNeeds[2] > 0;

		timeGauge.stageModeManager = this;
		timeGauge.maxTime = GetData(stage, StageData.DataOffset.TimeTotal);
		timeGauge.Init();
		timeGauge.stop = false;

		// True when something other than score is left at the start. Score-only stages keep it
		// false, so they never end early and are judged at touch-out or time-out.
		mission = !MissionRestZero();
		stars = 0;
		playing = true;

		// The shop opened from the ready window hid the banner; play brings back the state before it.
		if (bannerHidden)
		{
			bannerHidden = false;
			BannerAdBalance.SetBanner(!stageAdForceHide);
		}
		missionWindow.Open();
	}

	int GetData(int stage, StageData.DataOffset offset)
	{
		int value;
		// A missing or non-numeric field leaves value at 0.
		int.TryParse(StageData.Get(stage, offset), out value);
		return value;
	}

	/// <summary>
	/// 時間を止めるか. 制限時間なし、プレイ前後、一時停止中、ミッション表示中
	/// </summary>
	public bool TimeGaugeStop()
	{
		return !playing || timeGauge.maxTime <= 0f || blockManager.stopFlag || !blockManager.enabled || missionWindow.window.openFlag;
	}

	void CheckRelease()
	{
		for (int i = 0; i < colorRestTotals.Count && i < blockManager.releaseColorCounts.Length; i++)
		{
			// Clamped at 0: a rest of 5 with 8 released becomes 0, not -3.
			colorRestTotals[i] = System.Math.Max(0, colorRestTotals[i] - blockManager.releaseColorCounts[i]);
		}
		CheckFinish();
	}

	bool MissionRestZero()
	{
		int colorRest = 0;
		for (int i = 0; i < colorRestTotals.Count; i++)
		{
			colorRest += colorRestTotals[i];
		}
		// Every kind of target must be used up; a count left above 0 blocks the clear.
		return colorRest <= 0 && blockManager.plateTotal <= 0 && blockManager.clearBlockExist <= 0 &&
			blockManager.enemyTotal <= 0 && blockManager.flowerNeed <= 0 && blockManager.ribbonTotal <= 0 &&
			blockManager.loopPlateTotal <= 0 && blockManager.cloverNeed <= 0;
	}

	bool MissionClear()
	{
		// With scoreStar1 at 0, any score passes.
		return MissionRestZero() && score.currentValue >= scoreStar1;
	}

	/// <summary>
	/// 消すミッションを全部終えて点数も届いたらその場でクリア. タッチか時間が尽きたら、ミッションを終えていればクリア、
	/// でなければ失敗. 点数だけのステージは最後まで遊んで点数で決まる
	/// </summary>
	void CheckFinish()
	{
		if (!playing)
		{
			return;
		}
		bool clear = MissionClear();
		if (mission && clear)
		{
			Finish(true);
		}
		else if (blockManager.IsTouchOut() || (timeGauge.maxTime > 0f && timeGauge.restTime <= 0f))
		{
			Finish(clear);
		}
	}

	void Finish(bool clear)
	{
		playing = false;
		blockManager.stopFlag = true;
		timeGauge.stop = true;

		// Read before SaveStars so the star display can compare against the old best.
		int prevStars = GetSavedStars();
		stars = clear ? GetStars() : 0;
		if (clear)
		{
			SaveStars(stars);
		}

		gameManager.resultFlag = true;
		resultWindow.Open();
		starManager.InitStar(stars, prevStars);
	}

	int GetStars()
	{
		int num = 1;
		// For example, thresholds 2000 and 5000 with a score of 3000 give 2 stars; a threshold of
		// 0 never adds a star.
		if (scoreStar2 > 0 && score.currentValue >= scoreStar2) num++;
		if (scoreStar3 > 0 && score.currentValue >= scoreStar3) num++;
		return num;
	}

	int GetSavedStars()
	{
		int stageNo = WorldManager.GetStageNumber();
		List<int> stageStars = WorldManager.GetStageStars();
		return stageNo >= 1 && stageNo <= stageStars.Count ? stageStars[stageNo - 1] : 0;
	}

	/// <summary>
	/// 星が増えたときだけ残す. 次のステージは星のリストの最後に足す
	/// </summary>
	void SaveStars(int stars)
	{
		// Battle, guild, endless-event and posted stages keep no stars.
		if (BattleFlag || GuildFlag || StageData.EndlessEventFlag || StageData.userStage != null)
		{
			return;
		}
		int stageNo = WorldManager.GetStageNumber();
		if (TryFlag)
		{
			SaveData.instance.oRMAccess.UpdateStageCreate(stageNo, stars);
			return;
		}

		List<int> stageStars = WorldManager.GetStageStars();
		if (stageNo >= 1 && stageNo <= stageStars.Count)
		{
			// Equal or fewer stars leave the save untouched.
			if (stageStars[stageNo - 1] >= stars)
			{
				return;
			}
			stageStars[stageNo - 1] = stars;
		}
		else if (stageNo == stageStars.Count + 1)
		{
			// The first clear of the next unplayed stage appends an entry; a number further ahead
			// is dropped.
			stageStars.Add(stars);
		}
		else
		{
			return;
		}
		SaveData.instance.StageSave((int)ORMAccessMst.StageCategory.Normal, stageNo, stars);
		SaveData.instance.Save();
	}
}
