using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 回し車ゲーム: a wheel turns and the player shoots balls up at it. A ball that sticks in the
/// wheel is a hit; one that meets a ball already stuck ends the game. Enough hits win a prize drawn
/// from the game's prize table (the gacha tables by gacca_id: the mode's number + 1). A game costs
/// the table's price (its piece 0 row: weight is the price, e_cat the currency).
/// </summary>
public class WheelGame : MonoBehaviour {

	public enum GameMode {
		Collection,
		Coin,
		DressUp,
		Max,
	}

	public class GameInformation {
		public int gacca_id;
		/// <summary>0 while the table has no price row.</summary>
		public int price;
		public BuyDiamondWindow.Category priceCategory = BuyDiamondWindow.Category.Coin;
		/// <summary>Every row of the table; prizes are the rows with piece_id above 0.</summary>
		public List<GachaTest.RouletteList> roulette_list = new List<GachaTest.RouletteList>();
	}

	/// <summary>One entry per GameMode.</summary>
	public static List<GameInformation> GameInformationList = new List<GameInformation>();
	/// <summary>Whether the prices have been read from a table.</summary>
	public static bool PriceFlag = false;
	/// <summary>Speed of a shot ball, in local units a second.</summary>
	public static float PlayerSpeed = 1200f;

	/// <summary>
	/// Splits a gacha table into the games' tables.
	/// </summary>
	public static void LoadGameInformarionPrizeAndPrize(List<GachaTest.RouletteList> list) {
		GameInformationList = new List<GameInformation>();
		for (int i = 0; i < (int)GameMode.Max; i++) {
			GameInformationList.Add(new GameInformation { gacca_id = i + 1 });
		}
		if (list == null) {
			return;
		}
		for (int i = 0, l = list.Count; i < l; i++) {
			GachaTest.RouletteList row = list[i];
			if (row == null || row.gacca_id < 1 || row.gacca_id > (int)GameMode.Max) {
				continue;
			}
			GameInformation info = GameInformationList[row.gacca_id - 1];
			info.roulette_list.Add(row);
			if (row.piece_id == 0) {
				info.price = row.weight;
				info.priceCategory = (BuyDiamondWindow.Category)row.e_cat;
				PriceFlag = true;
			}
		}
	}

	/// <summary>
	/// The mode's table is there and has a prize.
	/// </summary>
	public static bool CheckInformation(GameMode gameMode) {
		int index = (int)gameMode;
		if (index < 0 || index >= GameInformationList.Count || GameInformationList[index] == null) {
			return false;
		}
		List<GachaTest.RouletteList> list = GameInformationList[index].roulette_list;
		for (int i = 0, l = list.Count; i < l; i++) {
			if (list[i] != null && list[i].piece_id > 0) {
				return true;
			}
		}
		return false;
	}

	public GameMode gameMode = GameMode.Collection;
	public Collider wheelCollider;
	[SerializeField]
	private Transform wheel;
	[SerializeField]
	private WheelTarget targetBase;
	[SerializeField]
	private BuyDiamondWindow buyDiamondWindow;
	[SerializeField]
	private UILabel countLabel;
	[SerializeField]
	private MessageWindow resultWindow;
	[SerializeField]
	private UISprite prizeSprite;
	[SerializeField]
	private UILabel prizeLabel;
	[SerializeField]
	private int successMax = 8;
	[SerializeField]
	private float rotateSpeed = 90f;
	/// <summary>A ball that flies past this height without hitting anything is a miss.</summary>
	[SerializeField]
	private float missHeight = 1000f;

	private List<WheelTarget> targetPlayerList = new List<WheelTarget>();
	private List<WheelTarget> hitTargetList = new List<WheelTarget>();
	private int successCount = 0;
	private bool playing = false;

	void Update() {
		if (!playing) {
			return;
		}
		if (wheel != null) {
			wheel.localEulerAngles += Vector3.forward * rotateSpeed * Time.deltaTime;
		}
		for (int i = targetPlayerList.Count - 1; i >= 0; i--) {
			WheelTarget target = targetPlayerList[i];
			if (target != null && target.transform.localPosition.y > missHeight) {
				target.shoot = false;
				RemoveTargetPlayer(target);
				Miss(target);
			}
		}
	}

	/// <summary>
	/// Pays the game's price and starts.
	/// </summary>
	private void StartGame() {
		if (playing || !CheckInformation(gameMode)) {
			return;
		}
		GameInformation info = GameInformationList[(int)gameMode];
		if (info.price > 0 && buyDiamondWindow != null) {
			BuyDiamondButton.CurrencyType currency = info.priceCategory == BuyDiamondWindow.Category.Coin ? BuyDiamondButton.CurrencyType.Coin : BuyDiamondButton.CurrencyType.Diamond;
			if (!buyDiamondWindow.CheckCurrency(true, currency, info.price)) {
				return;
			}
		}
		ClearTargets();
		successCount = 0;
		playing = true;
		UpdateCountLabel();
	}

	/// <summary>
	/// Shoots one ball from the base's place.
	/// </summary>
	private void Shoot() {
		if (!playing || targetBase == null) {
			return;
		}
		targetBase.gameObject.SetActive(true);
		WheelTarget target = Instantiate(targetBase);
		targetBase.gameObject.SetActive(false);
		target.transform.SetParent(targetBase.transform.parent, false);
		target.transform.localPosition = targetBase.transform.localPosition;
		target.wheelGame = this;
		target.player = true;
		target.ready = true;
		target.shoot = true;
		targetPlayerList.Add(target);
		SoundManager.PlaySE("TouchSound");
	}

	public void RemoveTargetPlayer(WheelTarget target) {
		targetPlayerList.Remove(target);
	}

	/// <summary>
	/// The ball stuck in the wheel and turns with it.
	/// </summary>
	public void Success(WheelTarget target) {
		if (!playing) {
			return;
		}
		target.player = false;
		if (wheel != null) {
			target.transform.SetParent(wheel, true);
		}
		target.SetNeedleAnime();
		hitTargetList.Add(target);
		successCount++;
		UpdateCountLabel();
		if (successCount >= successMax) {
			Clear();
		}
	}

	/// <summary>
	/// The ball met another one: the game is over without a prize.
	/// </summary>
	public void Miss(WheelTarget target) {
		if (!playing) {
			return;
		}
		playing = false;
		if (target != null) {
			Destroy(target.gameObject);
		}
		OpenResult(null);
	}

	/// <summary>
	/// Draws a prize by weight among the table's prize rows and gives it.
	/// </summary>
	private void Clear() {
		playing = false;
		List<GachaTest.RouletteList> prizes = new List<GachaTest.RouletteList>();
		int total = 0;
		List<GachaTest.RouletteList> list = GameInformationList[(int)gameMode].roulette_list;
		for (int i = 0, l = list.Count; i < l; i++) {
			if (list[i] != null && list[i].piece_id > 0 && list[i].weight > 0) {
				prizes.Add(list[i]);
				total += list[i].weight;
			}
		}
		GachaTest.RouletteList prize = null;
		if (total > 0) {
			int r = Random.Range(0, total);
			for (int i = 0, l = prizes.Count; i < l; i++) {
				if (r < prizes[i].weight) {
					prize = prizes[i];
					break;
				}
				r -= prizes[i].weight;
			}
		}
		if (prize != null) {
			BuyDiamondWindow.GetItem((BuyDiamondWindow.Category)prize.e_cat, prize.e_id, prize.e_vol, 0, true);
		}
		OpenResult(prize);
	}

	private void OpenResult(GachaTest.RouletteList prize) {
		if (prizeSprite != null) {
			prizeSprite.gameObject.SetActive(prize != null);
			if (prize != null) {
				BuyDiamondWindow.SetSpriteName(prizeSprite, (BuyDiamondWindow.Category)prize.e_cat, prize.e_id, false);
			}
		}
		if (prizeLabel != null) {
			prizeLabel.text = prize != null ? "x" + prize.e_vol : string.Empty;
		}
		if (resultWindow != null) {
			resultWindow.openFlag = true;
		}
	}

	private void ClearTargets() {
		for (int i = 0, l = hitTargetList.Count; i < l; i++) {
			if (hitTargetList[i] != null) {
				Destroy(hitTargetList[i].gameObject);
			}
		}
		hitTargetList.Clear();
		for (int i = 0, l = targetPlayerList.Count; i < l; i++) {
			if (targetPlayerList[i] != null) {
				Destroy(targetPlayerList[i].gameObject);
			}
		}
		targetPlayerList.Clear();
	}

	private void UpdateCountLabel() {
		if (countLabel != null) {
			countLabel.text = successCount + "/" + successMax;
		}
	}
}
