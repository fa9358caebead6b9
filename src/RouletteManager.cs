using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using ObveZa.MonoBehaviour.WWW.Json;

public partial class RouletteManager : MonoBehaviour {

	/// <summary>
	/// ルーレットの項目リスト
	/// </summary>
	public List<Category> categoryList = new List<Category>();

	/// <summary>
	/// ルーレットの表示項目リスト
	/// </summary>
	public List<RouletteTarget> targetList = new List<RouletteTarget>();

	/// <summary>
	/// ルーレット回転スピード
	/// </summary>
	public float rotSpeed = 20f;
	/// <summary>
	/// Speed at spin start, saved by the rouletteFlag setter; Update switches the cat to walking
	/// below a third of it.
	/// </summary>
	public float rotSpeedBuff = 20f;

	/// <summary>
	/// ルーレットが止まるまでの減速値
	/// </summary>
	public float minusSpeed = -0.1f;

	/// <summary>
	/// 止まるまでのフレーム数
	/// </summary>
	public float rotFrame = 300f;

	/// <summary>
	/// 指の動く時間
	/// </summary>
	public float fingerTime = 0.2f;

	/// <summary>
	/// 指の動く角度
	/// </summary>
	public float fingerMove = 25f;

	//指の動く最小時間
	public float timeMin = 0.05f;
	//指の動く最小角度
	public float moveMin = 10f;

	/// <summary>
	/// 中心からアイテムまでの距離
	/// </summary>
	public float distance = 65f;

	/// <summary>
	/// 3D版ボード座標回転値
	/// </summary>
	private Vector3 board3DRot = new Vector3(66f, 0f, 0f);

	/// <summary>
	/// 3D版キャットの座標
	/// </summary>
	private Vector3 cat3DPos = new Vector3(0f, -62f, -1000f);

	/// <summary>
	/// 2D版キャットの座標
	/// </summary>
	private Vector3 cat2DPos = new Vector3(0f, -145f, -1000f);

	/// <summary>
	/// 3D版指の座標
	/// </summary>
	private Vector3 finger3DPos = new Vector3(-6f, 60f, 0f);

	/// <summary>
	/// 2D版指の座標
	/// </summary>
	private Vector3 finger2DPos = new Vector3(-6f, 220f, 0f);

	/// <summary>
	/// 3D版ふきだしの座標
	/// </summary>
	private Vector3 baloon3DPos = new Vector3(0f, -155f, 0f);

	/// <summary>
	/// 2D版ふきだしの座標
	/// </summary>
	private Vector3 baloon2DPos = new Vector3(0f, -250f, 0f);

	/// <summary>
	/// 項目を等間隔で表示するかどうか
	/// </summary>
	public static bool DispPercentageEqualFlag = true;

	/// <summary>
	/// ルーレットリスト
	/// </summary>
	[Serializable]
	public class Category {
		/// <summary>
		/// Percent of a turn when slices are not drawn equal; CatStart also uses it as the pick
		/// weight.
		/// </summary>
		public int weight;
		public int id = 1;
		public int gacca_id = 1;
		/// <summary>
		/// Rows with the same piece_id become one slice, and piece_weight picks among them.
		/// </summary>
		public int piece_id;
		public int piece_weight;
		public string name;
		public int e_cat;
		public int e_id;
		/// <summary>
		/// An item count for category 48; otherwise, when positive, it overrides e_id as the item
		/// id.
		/// </summary>
		public int e_vol;
		public int rare;
	}

	/// <summary>
	/// ルーレットアイテム
	/// </summary>
	[Serializable]
	public class CategoryPiece {
		public float percentage;
		/// <summary>
		/// Parallel lists: index i of id, p_weight, category, itemId and itemNum describes the same
		/// row.
		/// </summary>
		public List<int> id = new List<int>();
		public int r_id = 1;
		public int p_id = -1;
		public List<int> p_weight = new List<int>();
		public List<BuyDiamondWindow.Category> category = new List<BuyDiamondWindow.Category>();
		public List<int> itemId = new List<int>();
		public List<int> itemNum = new List<int>();
		public List<int> rare = new List<int>();
	}

	/// <summary>
	/// json用ルーレットアイテムリスト
	/// </summary>
	[Serializable]
	public class LoadRouletteList {
		/// <summary>
		/// The field name must match the key in the response JSON.
		/// </summary>
		public List<Category> gacca_list = new List<Category>();
	}

	/// <summary>
	/// jsonから取得した配列保存用
	/// </summary>
	private static List<Category> roulette_list = new List<Category>();

	/// <summary>
	/// ルーレットのテーブルをロードできたかのフラグ
	/// </summary>
	public static bool RouletteBonusFlag = false;

	/// <summary>
	/// ルーレットボタンの半透明にする時に使うカラー
	/// </summary>
	private Color halfAlpha = new Color(1f,1f,1f,0.5f);

	/// <summary>
	/// ルーレットボタンの半透明にする時に使う画像リスト
	/// </summary>
	[SerializeField]
	private List<UISprite> halfAlphaSpriteList = new List<UISprite>();

	public bool rouletteFlag {
		get { return RouletteFlag; }
		set {
			RouletteFlag = value;
			if(value){
				// Braking is derived from the current rotSpeed, so set rotSpeed first; e.g. 20
				// over 300 frames gives about -0.0667.
				minusSpeed = -rotSpeed / rotFrame;
				rotSpeedBuff = rotSpeed;
			}
		}
	}

	/// <summary>
	/// ロード時にルーレットのテーブルをロードする
	/// </summary>
	public static void LoadRouletteCatRoom() {
		List<string> dataList = new List<string>();
		dataList.Add("device_id");
		dataList.Add(Global.deviceId);
		JsonOperation jo = JsonManager.Create(URL.LoadGaccaList, LoadRouletteCatRoomSuccess, LoadRouletteCatRoomFailure, null, dataList.ToArray());
		jo.Start();
	}

	/// <summary>
	/// ルーレットロード成功したら
	/// </summary>
	/// <param name="jo"></param>
	private static void LoadRouletteCatRoomSuccess(JsonOperation jo) {
		LoadRouletteList lrl = jo.GetJson<LoadRouletteList>();
		// An empty table counts as failure and keeps the button hidden.
		if (lrl == null || lrl.gacca_list == null || lrl.gacca_list.Count <= 0) {
			LoadRouletteCatRoomFailure(jo);
			return;
		}

		//もし保存してある情報が何かあるならリストを一度消す
		if (roulette_list != null || roulette_list.Count > 0) {
			roulette_list.Clear();
		}

		//取得した情報を保存
		roulette_list = lrl.gacca_list;

		RouletteBonusFlag = true;
	}

	/// <summary>
	/// ルーレットロード失敗したら
	/// </summary>
	/// <param name="jo"></param>
	private static void LoadRouletteCatRoomFailure(JsonOperation jo) {
		// The earlier table stays in place; only the flag hides the button.
		RouletteBonusFlag = false;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Start(){

	}

}
