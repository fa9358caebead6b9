using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 回し車ゲーム: its tables (the gacha tables by gacca_id: the mode's number + 1), whose prizes
/// PrizeList shows, and the wheel that a shot ball sticks in.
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
		/// <summary>Every row of the table; prizes are the rows with piece_id above 0.</summary>
		public List<GachaTest.RouletteList> roulette_list = new List<GachaTest.RouletteList>();
	}

	/// <summary>One entry per GameMode.</summary>
	public static List<GameInformation> GameInformationList = new List<GameInformation>();
	/// <summary>Whether a table has brought a price row (piece_id 0).</summary>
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
			GameInformationList[row.gacca_id - 1].roulette_list.Add(row);
			if (row.piece_id == 0) {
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

	public Collider wheelCollider;
	[SerializeField]
	private Transform wheel;

	private List<WheelTarget> targetPlayerList = new List<WheelTarget>();

	public void RemoveTargetPlayer(WheelTarget target) {
		targetPlayerList.Remove(target);
	}

	/// <summary>
	/// The ball stuck in the wheel and turns with it.
	/// </summary>
	public void Success(WheelTarget target) {
		target.player = false;
		if (wheel != null) {
			target.transform.SetParent(wheel, true);
		}
		target.SetNeedleAnime();
	}

	/// <summary>
	/// The ball met something other than the wheel: it goes.
	/// </summary>
	public void Miss(WheelTarget target) {
		if (target != null) {
			Destroy(target.gameObject);
		}
	}
}
