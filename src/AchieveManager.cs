using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 実績: chains of goals (hours played, strokes, meals, stages cleared), one frame per chain. The
/// frame shows the chain's current goal; once it is met its reward can be taken, and the frame
/// moves on to the chain's next goal. The current id of each chain is kept in PlayerPrefs.
/// </summary>
public class AchieveManager : MonoBehaviour {

	public enum AchieveType {
		PlayTime,
		Stroke,
		Eat,
		StageClear,
		Max,
	}

	[System.Serializable]
	public class Achieve {
		public int id;
		public AchieveType achieveType;
		public BuyDiamondWindow.Category itemCategory;
		public int itemId;
		public int itemNum;
		/// <summary>Hours for PlayTime, a count for the others.</summary>
		public int conditionNum;

		public Achieve(int id, AchieveType achieveType, int conditionNum, BuyDiamondWindow.Category itemCategory, int itemId, int itemNum) {
			this.id = id;
			this.achieveType = achieveType;
			this.conditionNum = conditionNum;
			this.itemCategory = itemCategory;
			this.itemId = itemId;
			this.itemNum = itemNum;
		}
	}

	// Each chain's ids count up from 1.
	private static readonly List<Achieve> AchieveList = new List<Achieve> {
		new Achieve(1, AchieveType.PlayTime,     1, BuyDiamondWindow.Category.Coin,    0, 100),
		new Achieve(2, AchieveType.PlayTime,     5, BuyDiamondWindow.Category.Diamond, 0,   1),
		new Achieve(3, AchieveType.PlayTime,    24, BuyDiamondWindow.Category.Diamond, 0,   3),
		new Achieve(4, AchieveType.PlayTime,   100, BuyDiamondWindow.Category.Diamond, 0,   5),
		new Achieve(1, AchieveType.Stroke,      10, BuyDiamondWindow.Category.Coin,    0, 100),
		new Achieve(2, AchieveType.Stroke,     100, BuyDiamondWindow.Category.Diamond, 0,   1),
		new Achieve(3, AchieveType.Stroke,    1000, BuyDiamondWindow.Category.Diamond, 0,   3),
		new Achieve(1, AchieveType.Eat,         10, BuyDiamondWindow.Category.Coin,    0, 100),
		new Achieve(2, AchieveType.Eat,        100, BuyDiamondWindow.Category.Diamond, 0,   1),
		new Achieve(3, AchieveType.Eat,       1000, BuyDiamondWindow.Category.Diamond, 0,   3),
		new Achieve(1, AchieveType.StageClear,   5, BuyDiamondWindow.Category.Coin,    0, 200),
		new Achieve(2, AchieveType.StageClear,  20, BuyDiamondWindow.Category.Diamond, 0,   2),
		new Achieve(3, AchieveType.StageClear,  50, BuyDiamondWindow.Category.Diamond, 0,   5),
	};

	private const string AchieveSaveIdKey = "AchieveSaveId_";

	public MessageWindow achieveWindow;
	public MessageWindow getItemWindow;
	public UISprite getItemSprite;
	public UILabel getItemNum;

	[SerializeField]
	private AchieveBase achieveFrameBase;
	[SerializeField]
	private UIGrid grid;

	private List<AchieveBase> frameList = new List<AchieveBase>();

	public static void SetAchieveSaveId(AchieveType achieveType, int id) {
		PlayerPrefs.SetInt(AchieveSaveIdKey + achieveType.ToString(), id);
		PlayerPrefs.Save();
	}

	private static int GetAchieveSaveId(AchieveType achieveType) {
		return PlayerPrefs.GetInt(AchieveSaveIdKey + achieveType.ToString(), 1);
	}

	/// <summary>
	/// The chain's goal now, or null once every goal of the chain is taken.
	/// </summary>
	private static Achieve GetCurrentAchieve(AchieveType achieveType) {
		int id = GetAchieveSaveId(achieveType);
		return AchieveList.Find(a => a.achieveType == achieveType && a.id == id);
	}

	/// <summary>
	/// How far the player is, in the unit of the chain's conditionNum.
	/// </summary>
	private static int GetProgress(AchieveType achieveType) {
		switch (achieveType) {
		case AchieveType.PlayTime:
			return SaveData.instance.data.playTime / 3600;
		case AchieveType.Stroke:
			return CatManager.StrokeNum;
		case AchieveType.Eat:
			return CatManager.EatNum;
		case AchieveType.StageClear:
			return SaveData.instance.data.stageStars.Count;
		}
		return 0;
	}

	public void Open() {
		CreateFrameList();
		achieveWindow.openFlag = true;
	}

	private void Close() {
		achieveWindow.openFlag = false;
	}

	private void CreateFrameList() {
		if (achieveFrameBase == null) {
			return;
		}
		achieveFrameBase.gameObject.SetActive(true);
		for (int i = 0; i < (int)AchieveType.Max; i++) {
			if (frameList.Count <= i) {
				AchieveBase frame = Instantiate(achieveFrameBase) as AchieveBase;
				frame.transform.SetParent(achieveFrameBase.transform.parent, false);
				frame.achieveManager = this;
				frameList.Add(frame);
			}
			AchieveType achieveType = (AchieveType)i;
			frameList[i].getItem = false;
			frameList[i].achieve = GetCurrentAchieve(achieveType);
			frameList[i].gameObject.SetActive(true);
			if (frameList[i].achieve == null) {
				SetCompleteFrame(frameList[i]);
			}
		}
		achieveFrameBase.gameObject.SetActive(false);
		if (grid != null) {
			grid.Reposition();
		}
	}

	/// <summary>
	/// Fills a frame from its goal; AchieveBase calls this every frame while it has one.
	/// </summary>
	public void SetAchieveFrameContents(AchieveBase frame, Achieve achieve) {
		int progress = GetProgress(achieve.achieveType);
		frame.clearFlag = progress >= achieve.conditionNum;
		frame.getFlag = frame.getItem;
		frame.lockFlag = false;

		BuyDiamondWindow.SetSpriteName(frame.itemSprite, achieve.itemCategory, achieve.itemId, false);
		frame.itemLabel.text = "x" + achieve.itemNum;
		frame.conditionLabel.text = LocalizationCustom.Get("Achieve" + achieve.achieveType.ToString());
		frame.conditionNumLabel.text = (progress < achieve.conditionNum ? progress : achieve.conditionNum) + "/" + achieve.conditionNum;
		frame.getButtonLabel.text = LocalizationCustom.Get("630", LocalizationCustom.LocalizeType.Button);
		frame.getButton.SetActive(frame.clearFlag && !frame.getItem);
		frame.clearLabel.gameObject.SetActive(frame.getItem);
	}

	/// <summary>
	/// After a reward is taken the frame moves on to its chain's next goal (AchieveBase has saved
	/// its id already).
	/// </summary>
	public void InsertAchieveFrameList(AchieveBase frame) {
		if (frame == null || frame.achieve == null) {
			return;
		}
		Achieve next = GetCurrentAchieve(frame.achieve.achieveType);
		frame.getItem = false;
		frame.achieve = next;
		if (next == null) {
			SetCompleteFrame(frame);
		}
	}

	/// <summary>
	/// Every goal of the chain is taken: the frame stays as cleared.
	/// </summary>
	private void SetCompleteFrame(AchieveBase frame) {
		frame.clearFlag = true;
		frame.getFlag = true;
		frame.getButton.SetActive(false);
		frame.clearLabel.gameObject.SetActive(true);
	}
}
