/*
 * Drives one name-entry window for three targets: the player's user name, a cat's name and a guild
 * name. Each Open method loads the working name into the input field, sets the mode flags, runs
 * InitText and opens the MessageWindow. SaveUserName then checks the input and compares it with
 * the working name. A changed name goes to the guild manager, the user data or the cat item
 * record. UpdateFavoriteAnimal refreshes the icon every frame from the same flags.
 */
using System;
using UnityEngine;

/// <summary>
/// 名前入力ウィンドウ
/// </summary>
public class NameInputWindow : MonoBehaviour {

	/// <summary>
	/// 入力
	/// </summary>
	public UIInput inputName;

	/// <summary>
	/// ウィンドウ
	/// </summary>
	public MessageWindow window;

	/// <summary>
	/// タイトル
	/// </summary>
	public UILabel titleText;

	/// <summary>
	/// 猫用フラグ
	/// </summary>
	public bool catNameFlag = false;

	/// <summary>
	/// 子猫用フラグ
	/// </summary>
	public bool babyCatNameFlag = false;

	/// <summary>
	/// 名前入力済みフラグSaveKey
	/// </summary>
	private const string AlreadyNameInputFlag_SaveKey = "AlreadyNameInputFlag";

	/// <summary>
	/// ギルド用フラグ
	/// </summary>
	[SerializeField]
	private bool guildNameFlag = false;

	/// <summary>
	/// ギルドマネージャー
	/// </summary>
	[SerializeField]
	private GuildManager guildManager = null;

	/// <summary>
	/// 猫ヘルプマネージャー
	/// </summary>
	public HelpManager catHelpManager;

	/// <summary>
	/// 作業用の名前
	/// </summary>
	private string nameWork = string.Empty;

	/// <summary>
	/// 猫の番号
	/// </summary>
	private int catNo = -1;

	/// <summary>
	/// 個体識別番号
	/// </summary>
	private int identityNo = -1;

	/// <summary>
	/// アイコン用ラベル
	/// </summary>
	[SerializeField]
	private GameObject iconLabel;

	/// <summary>
	/// ランダム用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject randomObject;

	/// <summary>
	/// お気に入りアイコン
	/// </summary>
	[SerializeField]
	private UISprite favoriteIcon;

	/// <summary>
	/// Reports whether the player has entered a name, stored as 0 or 1 under a PlayerPrefs key.
	/// When save data already holds a non-empty user name but the key is still 0, the getter sets
	/// the key first, so such a save counts as named. The setter does nothing.
	/// </summary>
	public static bool AlreadyNameInputFlag {
		
		get {
			if (SaveData.instance != null && SaveData.instance.data != null && !string.IsNullOrEmpty(SaveData.instance.data.userName) && PlayerPrefs.GetInt(AlreadyNameInputFlag_SaveKey, 0) == 0) {
				// データの保存はあるがフラグが立っていないときは立てる
				PlayerPrefs.SetInt(AlreadyNameInputFlag_SaveKey, 1);
			}
			return PlayerPrefs.GetInt(AlreadyNameInputFlag_SaveKey, 0) == 1;
		}
		private set {}
	}

	public void Start() {
		// ユーザー名を変数に割り振り
		nameWork = string.Empty;
		// 入力欄更新
		inputName.value = nameWork;
		// テキスト初期化
		InitText();
	}

	private void Update() {
		UpdateFavoriteAnimal();
	}

	/// <summary>
	/// 名前保存
	/// </summary>
	private void SaveUserName() {

		// User and guild names must not be empty, but a cat name may be.
		if (!catNameFlag && string.IsNullOrEmpty(inputName.value)) {
			// 名前が設定されていなくてはいけなければ空文字ははじく
			return;
		}

		if (!catNameFlag) {
			bool spaceFlag = true;
			for (int i = 0, n = inputName.value.Length; i < n; i++) {
				if (inputName.value[i] != ' ' && inputName.value[i] != '　') {
					spaceFlag = false;
					break;
				}
			}
			if (spaceFlag) {
				// 半角スペースか全角スペースのみはスルー
				return;
			}
		}

		// The window closes before the change check, so confirming an unchanged name still closes
		// it.
		window.Close();

		// Nothing is saved when the name is unchanged. In baby-cat mode the current scene is
		// reloaded with CatSelectOpenFlag set, so cat selection opens again.
		if (nameWork == inputName.value) {
			// 変更がない
			if (babyCatNameFlag) {
				// 猫選択からの名前入力だったら猫選択を開く
				CatSelectWindow.CatSelectOpenFlag = true;
				SceneManager2.instance.Load(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			}
			return;
		}

		// The guild branch hands the name to the guild manager and never reaches SaveData.Save.
		if (guildNameFlag) {
			// ギルド名変更
			if (guildManager != null) {
				guildManager.GuildGen(inputName.value);
			}
		} else {
			if (!catNameFlag) {
				// 保存
				SaveData.instance.data.userName = inputName.value;
				// ユーザー情報へ反映
				MainManager.instance.InitUserStatus();
				// 名前入力済みフラグを立てる
				PlayerPrefs.SetInt(AlreadyNameInputFlag_SaveKey, 1);
			} else {
				// 保存
				SaveData.instance.oRMAccess.UpdateName(ORMAccess.CategoryType.Cat, catNo, identityNo, inputName.value);
			}
			// Runs after either a user-name or a cat-name change is written.
			SaveData.instance.Save();
			if (babyCatNameFlag) {
				// 猫選択からの名前入力だったら猫選択を開く
				CatSelectWindow.CatSelectOpenFlag = true;
				SceneManager2.instance.Load(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			}
		}
	}

	/// <summary>
	/// Reads catNameFlag, guildNameFlag and babyCatNameFlag, so callers set those flags before
	/// calling it.
	/// </summary>
	private void InitText() {
		// テキスト初期化
		if (!catNameFlag) {
			inputName.defaultText = LocalizationCustom.Get("472");
			if (MainManager.instance.catFlag && !guildNameFlag) {
				titleText.text = LocalizationCustom.Get("473");
			} else {
				titleText.text = LocalizationCustom.Get("474");
			}
		} else {
			inputName.defaultText = LocalizationCustom.Get("475");
			if (babyCatNameFlag) {
				titleText.text = LocalizationCustom.Get("476");
			} else {
				titleText.text = LocalizationCustom.Get("477");
			}
		}
	}

	/// <summary>
	/// Opens in user-name mode with local z at -150, while cat mode uses -550.
	/// </summary>
	public void Open() {
		// Open時にしか呼ばれないから
		this.transform.SetLocalPositionZ(-150f);

		// ユーザー名を変数に割り振り
		this.nameWork = SaveData.instance.data.userName;
		// 入力欄更新
		this.inputName.value = this.nameWork;

		this.catNameFlag = false;
		InitText();
		this.window.Open();

		// Clears earlier close callbacks so they do not fire again. During the tutorial, Tutorial
		// is queued by method name to run when the window closes, and a random name is prefilled.
		this.window.closeFinishMethodList.Clear();
		if (CityTutorial.Tutorial) {
			this.window.closeFinishMethodList.Add(new CallMethod(gameObject, "Tutorial"));
			// チュートリアル中はランダム自動に
			ClickRandom();
		}

		// チュートリアル中はランダムボタン表示
		iconLabel.SetActive(!CityTutorial.Tutorial);
		// The icon label and the random button are shown alternately: the random button appears
		// only during the tutorial.
		randomObject.SetActive(CityTutorial.Tutorial);
	}

	public void OpenCatName(int catNo, int identityNo) {

		// Open時にしか呼ばれないから
		this.transform.SetLocalPositionZ(-550f);

		// 猫の名前を変数に割り振り
		Tbl_User_Item user_item = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo);
		// The cat number and identity number are kept so SaveUserName can update the same item
		// record.
		this.nameWork = user_item.name;
		this.catNo = catNo;
		this.identityNo = identityNo;

		this.catNameFlag = true;
		// 入力欄更新
		this.inputName.value = this.nameWork;

		InitText();
		
		// アイコンランダムはいらない
		this.iconLabel.SetActive(false);
		this.randomObject.SetActive(false);

		this.window.Open();
	}

	public void OpenGuildName() {
		// 名前を空にする
		this.nameWork = string.Empty;
		
		// 入力欄更新
		this.inputName.value = this.nameWork;
		
		InitText();

		this.window.Open();
	}
	
	/// <summary>
	/// チュートリアルのはじまり用
	/// </summary>
	private void Tutorial() {
		// Marks the first tutorial place, then clears the callback list so this runs only on one
		// close.
		CityTutorial.SetData(CityTutorial.Place.First, false);
		window.closeFinishMethodList.Clear();
	}

	/// <summary>
	/// 猫のお気に入りアイコン更新
	/// </summary>
	void UpdateFavoriteAnimal() {
		if (favoriteIcon == null) {
			return;
		}
		// Shows the user's favourite animal in user mode and the fixed species id 1 in cat mode.
		if (!catNameFlag) {
			CatManager.SetImageNGUI(favoriteIcon, SaveData.instance.data.favoriteAnimalId);	
		} else {
			// 猫名前変更時はとりあえずチップ
			const int CAT_SPECIES_ID_TIP = 1;
			CatManager.SetImageNGUI(favoriteIcon, CAT_SPECIES_ID_TIP);
		}
	}

	/// <summary>
	/// ランダムな名前に変更
	/// </summary>
	public void ClickRandom() {
		// The Japanese word lists are used only when the normal localization language is
		// "Japanese", and the English lists are used otherwise.
		bool isJp = LocalizationCustom.GetLanguage(LocalizationCustom.LocalizeType.Normal) == "Japanese";
		string newName = GetRandomName(isJp);
		// Draws again until the result differs from the current input. With 15 × 15 pairs, a
		// repeat is rare.
		while (newName == this.inputName.value) {
			// もし、前回と一緒の名前は作り直し
			newName = GetRandomName(isJp);
		}
		this.inputName.value = newName;
	}

	private static readonly string[] name1Jp = new string[] { "かわいい", "にゃんこ", "にゃんにゃん", "キャット", "にくきゅう", "にゃん", "スイート", "ほのぼの", "もふもふ", "ねこ", "きゃっと", "キュート", "ハッピー", "猫", "ねこちゃん" };
	private static readonly string[] name2Jp = new string[] { "ハウス", "ルーム", "ワールド", "のお部屋", "の部屋", "のへや", "のおうち", "わーるど", "るーむ", "にゃん", "にゃんこ", "の家", "パラダイス", "の里", "にゃんにゃん" };

	private static readonly string[] name1En = new string[] { "kitty", "cat", "play", "baby", "cute", "kawaii", "sweet", "Cat", "my", "love", "My", "kitten", "happy", "neko", "cat's" };
	/// <summary>
	/// Each English second part begins with a space, so "cute" + " room" gives "cute room".
	/// </summary>
	private static readonly string[] name2En = new string[] { " city", " room", " baby", " love", " kitty", " home", " cat", " cats", " Room", " hotel", " family", " cafe", " cute", " castle", " lover" };
	
	/// <summary>
	/// ランダムな名前を作る
	/// </summary>
	/// <returns>ランダム名前</returns>
	public static string GetRandomName(bool isJp) {
		string[] name1;
		string[] name2;
		if (isJp) {
			name1 = name1Jp;
			name2 = name2Jp;
		} else {
			name1 = name1En;
			name2 = name2En;
		}
		// Random.Range with ints excludes the maximum, so each index runs from 0 to 14.
		return name1[UnityEngine.Random.Range(0, name1.Length)] + name2[UnityEngine.Random.Range(0, name2.Length)];
	}
}
