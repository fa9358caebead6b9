/*
 * Shows one cat's status and, for a baby cat, runs the farewell sequence that sells it. Open
 * records which cat iconSprite shows, sizes the layout for babies and loads the data. While the
 * window is open, Update re-reads the record about once a second. Selling goes through the check
 * window, the goodbye window and a chain of iTween animations that name the next method by string.
 * The chain ends in BabySell, which writes the sale, grants diamonds, reports the action and
 * reloads the scene.
 */
using UnityEngine;

/// <summary> 猫のステータスウィンドウ </summary>
public class CatStatusWindow : MonoBehaviour
{
	/// <summary> ケージ管理者 </summary>
	public CageManager cageManager;
	/// <summary> 猫画像表示用 </summary>
	public CatManager iconSprite;
	/// <summary> どの猫を開いて今 </summary>
	public CatIcon catIcon;
	/// <summary> 該当ウィンドウ </summary>
	public MessageWindow catStatusWindow;
	/// <summary> 猫の名前入力ウィンドウ </summary>
	public NameInputWindow catNameInputWindow;
	/// <summary> タイトルラベル </summary>
	public UILabel titleLabel;
	/// <summary> 猫名前説明ラベル </summary>
	public UILabel catNameDesLabel;
	/// <summary> なで回し回数説明ラベル </summary>
	public UILabel strokeNumDesLabel;
	/// <summary> エサ回数説明ラベル </summary>
	public UILabel eatNumDesLabel;
	/// <summary> 猫名前ラベル </summary>
	public UILabel catNameLabel;
	/// <summary> なで回し回数ラベル </summary>
	public UILabel strokeNumLabel;
	/// <summary> エサ回数ラベル </summary>
	public UILabel eatNumLabel;
	/// <summary> 名づけラベル </summary>
	public UILabel noNameLabel;
	/// <summary> ラブメーター説明ラベル </summary>
	public UILabel loveDesLabel;
	/// <summary> ラブメーターバー </summary>
	public UISprite loveBarSprite;
	/// <summary> ラブメーター最大ラベル </summary>
	public UILabel loveMaxLabel;
	/// <summary> 名前ボタンラベル </summary>
	public UILabel nameButtonLabel;
	/// <summary> 交配ボタンスプライト </summary>
	public UISprite mixButtonSprite;
	/// <summary> 猫品種ラベル </summary>
	public UILabel breedLabel;
	/// <summary> スキルラベル </summary>
	public UILabel skillLabel;
	/// <summary> 赤ちゃんフラグ </summary>
	public bool babyFlag = false;
	/// <summary> 赤ちゃんアイコンスプライト </summary>
	public UISprite babyIconSprite;
	/// <summary> 画像 </summary>
	public UISprite background;
	/// <summary> 売却 </summary>
	public GameObject sellButton;
	/// <summary> 赤ちゃん売却時の説明文 </summary>
	public UILabel desLabel;
	/// <summary> 赤ちゃん売却時に手に入るダイヤ数 </summary>
	public UILabel numLabel;
	/// <summary> （赤ちゃん専用）さようなら確認窓 </summary>
	public MessageWindow checkWindow;
	/// <summary> 売却払い戻しダイヤ数 </summary>
	private const int SellDiamond = 1;
	/// <summary> （赤ちゃん専用）さようならウィンドウ </summary>
	public MessageWindow goodByeWindow;
	/// <summary> 赤ちゃん移動用親 </summary>
	public GameObject babyMove;
	/// <summary> 赤ちゃん拡縮用親 </summary>
	public GameObject babyScale;
	/// <summary> 赤ちゃんスプライト </summary>
	public CatManager babySprite;
	/// <summary> 自分の家 </summary>
	public UISprite myHouseSprite;
	/// <summary> 他人の家 </summary>
	public UISprite otherHouseSprite;
	/// <summary> ハートオブジェクト </summary>
	public GameObject heartObject;
	/// <summary> 赤ちゃん自分の前の出現位置（オブジェクト） </summary>
	public Vector3 babyStartPosMy;
	/// <summary> 赤ちゃん自分の前での泣けなし位置（猫画像） </summary>
	public Vector3 babyEndPosMy;
	/// <summary> 赤ちゃん他人の前での出現位置（オブジェクト） </summary>
	public Vector3 babyStartPosOther;
	/// <summary> 赤ちゃん他人の前での泣けなし位置（猫画像） </summary>
	public Vector3 babyEndPosOther;
	/// <summary> ハート開始位置 </summary>
	public Vector3 heartStartPos;
	/// <summary> ハート終了位置 </summary>
	public Vector3 heartEndPos;

	/// <summary> マスト猫データ </summary>
	public Mst_Cat catMst;
	/// <summary> 猫データ </summary>
	public Tbl_User_Item catData;
	/// <summary> マストスキルデータ </summary>
	public Mst_Skill skillMst;
	/// <summary> 更新時間 </summary>
	public float updateTimer = UpdateTime;
	/// <summary> 更新時間 </summary>
	private const float UpdateTime = 1f;

	/// <summary> 開始 </summary>
	private void Awake()
	{
	}

	/// <summary> 開始 </summary>
	private void Start()
	{
	}

	/// <summary> 更新 </summary>
	private void Update()
	{
		// Nothing refreshes while the window is closed; the UpdateStatus call inside Open resets
		// the timer when it reopens.
		if(!catStatusWindow.openFlag)
		{
			return;
		}
		// Crossing zero calls UpdateStatus, which resets the timer to UpdateTime, so refreshes
		// repeat; at 60 fps it falls about 0.0167 per frame and fires after roughly 60 frames.
		if(updateTimer > 0f)
		{
			updateTimer -= Time.deltaTime;
			
			if(updateTimer <= 0f)
			{
				//更新
				UpdateStatus();
			}
		}
	}

	/// <summary> ステータス更新 </summary>
	private void UpdateStatus()
	{
		// The record is re-read on each call, so name or count changes made elsewhere appear here;
		// a null record leaves every label as it was.
		updateTimer = UpdateTime;
		catData = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, iconSprite.catNo, iconSprite.identityNo);
		
		if(catData != null)
		{
			//名前と画像
			catMst = SaveData.instance.GetMstCat(catData.item_id);
			if(catMst != null)
			{
				breedLabel.text = catMst.GetName(LocalizationCustom.LocalizeType.Normal);
				// Descriptions are looked up at the master ids minus one; the score-skill text is
				// appended after a blank line only when the first description is non-empty.
				skillLabel.text = SaveData.instance.GetSkillDescription(catMst.skill_id - 1);
				if(!string.IsNullOrEmpty(skillLabel.text))
				{
					skillLabel.text += "\n\n";
				}
				skillLabel.text += SaveData.instance.GetSkillDescription(catMst.skill_score_id - 1);
			}
			else
			{
				breedLabel.text = string.Empty;
			}
			catNameLabel.text = catData.name;
			if(catIcon)
			{
				catIcon.nameLabel.text = catData.name;
			}
			if(catNameLabel.text == string.Empty)
			{
				noNameLabel.gameObject.SetActive(true);
				noNameLabel.text = LocalizationCustom.Get("320", LocalizationCustom.LocalizeType.Button);
			}
			else
			{
				noNameLabel.gameObject.SetActive(false);
			}

			//パラメーター
			if(catData.state01 > 0)
			{
				strokeNumLabel.text = catData.state01.ToString();
			}
			else
			{
				// Counts of zero or below, state01 here and state02 below, are shown as 0.
				strokeNumLabel.text = "0";
			}
			if(catData.state02 > 0)
			{
				eatNumLabel.text = catData.state02.ToString();
			}
			else
			{
				eatNumLabel.text = "0";
			}

			//ラブメーター
			float breedFillAmount = CatManager.CheckLoveFillAmount(catData.state01, catData.state02, catData.item_id, catData.state03, catMst.need_stroke, catMst.need_eat);
			// A fill of 1 or more means maximum love; both the max label and the mix button key
			// off that threshold.
			loveMaxLabel.gameObject.SetActive(breedFillAmount >= 1f);
			loveBarSprite.fillAmount = breedFillAmount;

			//交配ボタンのスプライト
			if(!babyFlag && loveBarSprite.fillAmount >= 1f)
			{
				// The mix button is lit only for a non-baby cat at full love; babies always get
				// the off sprite.
				mixButtonSprite.spriteName = "bt_mix_on";
			}
			else
			{
				mixButtonSprite.spriteName = "bt_mix_off";
			}
		}
	}

	/// <summary> 文章初期化 </summary>
	private void InitText()
	{
		titleLabel.text = LocalizationCustom.Get("321", LocalizationCustom.LocalizeType.Normal);
		catNameDesLabel.text = LocalizationCustom.Get("322", LocalizationCustom.LocalizeType.Normal);
		strokeNumDesLabel.text = LocalizationCustom.Get("323", LocalizationCustom.LocalizeType.Normal);
		eatNumDesLabel.text = LocalizationCustom.Get("324", LocalizationCustom.LocalizeType.Normal);
		loveDesLabel.text = LocalizationCustom.Get("325", LocalizationCustom.LocalizeType.Normal);
		nameButtonLabel.text = LocalizationCustom.Get("326", LocalizationCustom.LocalizeType.Normal);
		if(babyFlag)
		{
			// The baby layout grows the panel from 574 to 612 high to fit the sell button and the
			// +1 diamond text, which stay hidden for adult cats.
			background.SetDimensions(480, 612);
			sellButton.SetActive(true);
			desLabel.text = LocalizationCustom.Get("327", LocalizationCustom.LocalizeType.Button);
			numLabel.text = "+" + SellDiamond;
		}
		else
		{
			background.SetDimensions(480, 574);
			sellButton.SetActive(false);
		}
		babyIconSprite.gameObject.SetActive(babyFlag);
	}

	/// <summary> 開く </summary>
	public void Open(int catNo, int identityNo, float scale, CatIcon catIcon)
	{
		// Any scale below 1 marks a baby; babyFlag must be set before InitText and UpdateStatus,
		// since both read it.
		babyFlag = scale < 1f;
		iconSprite.catNo = catNo;
		iconSprite.identityNo = identityNo;
		iconSprite.scale = scale;
		this.catIcon = catIcon;
		catIcon.SetNewSprite();
		
		//文章初期化
		InitText();
		
		//更新
		UpdateStatus();
		
		//ウィンドウ表示
		catStatusWindow.Open();
	}
	
	/// <summary> 猫の名前入力ウィンドウ開く </summary>
	private void OpenCatNameInputWindow()
	{
	}

	/// <summary> 確認画面開く </summary>
	private void OpenCheckWindow()
	{
		// First step of selling a baby; OepnGoodByeWindow closes this window when it opens the
		// next one.
		checkWindow.text = LocalizationCustom.Get("328", LocalizationCustom.LocalizeType.Normal);
		checkWindow.openFlag = true;
	}

	/// <summary> 本当にさよならしたいか確認して、了承したらさよならを始める window </summary>
	private void OepnGoodByeWindow()
	{
		//使用するスプライト設定
		babySprite.catNo = iconSprite.catNo;
		// babySprite takes the shown cat's number, identity and scale so the farewell draws the
		// same cat.
		babySprite.identityNo = iconSprite.identityNo;
		babySprite.scale = iconSprite.scale;
		
		goodByeWindow.openFlag = true;
		checkWindow.openFlag = false;
	}

	/// <summary> さよならを始める </summary>
	private void StartGoodByeAnimation()
	{
		//リーチ（待機）
		babySprite.CatMotion[(int)CatManager.MotionType.MySpeech].motionTime = 999f;
		babySprite.CatMotion[(int)CatManager.MotionType.MySpeech].loop = true;
		babySprite.CatMotion[(int)CatManager.MotionType.YourSpeech].motionTime = 999f;
		babySprite.CatMotion[(int)CatManager.MotionType.YourSpeech].loop = true;
		babySprite.ChangeMotion(CatManager.MotionType.None);
		babySprite.SetDirection(1f);
		// The baby is centred in its parent and lowered by half of GetScaleGap, so babyMove and
		// babyScale alone position and size it.
		babySprite.transform.localPosition = Vector3.zero;
		babySprite.transform.localPosition += Vector3.down * babySprite.GetScaleGap() / 2f;
		babySprite.iconFlag = true;

		//移動位置（挙動は猫の大きさの中心基準）
		babyMove.transform.localPosition = babyStartPosMy;
		//大きさ（挙動は猫の大きさの出現基準）
		babyScale.transform.localScale = Vector3.zero;

		//赤ちゃんが出現
		iTween.ScaleTo(babyScale, iTween.Hash(
			"x", 1f,
			"y", 1f,
			"z", 1f,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack,
			"oncompletetarget", gameObject,
			"oncomplete", "MoveCenterAnimation"));
		// Both tweens take 0.5 s, but only the scale tween carries a callback. iTween calls step
		// methods by name on gameObject, so renaming any of them breaks the chain without an
		// error.
		iTween.MoveTo(babyMove, iTween.Hash(
			"x", babyEndPosMy.x,
			"y", babyEndPosMy.y,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack));
		
		//自宅が赤ちゃんを歓迎
		//元の大きさに戻すため、ここで大きさを保存する　MyHouseScaleEnd関数参考
		houseScale = myHouseSprite.transform.localScale;
		// houseScale is shared with the other house. MyHouseScaleEnd reads it after 0.35 s, long
		// before HeartAnimation overwrites it at about 6.5 s, so each house returns to its own
		// scale.
		iTween.ScaleTo(myHouseSprite.gameObject, iTween.Hash(
			"x", houseScale.x * heartScaleUp,
			"y", houseScale.y * heartScaleUp,
			"z", houseScale.z * heartScaleUp,
			"islocal", true,
			"time", houseScaleTime,
			"easetype", iTween.EaseType.easeOutQuart,
			"oncompletetarget", gameObject,
			"oncomplete", "MyHouseScaleEnd"));
	}

	private void MoveCenterAnimation()
	{
		// Walks from the house front to x 0 over moveTime (2 s); y is left unchanged.
		babySprite.ChangeMotion(CatManager.MotionType.Walk);
		babySprite.SetDirection(1f);
		
		//自宅前から中央まで移動
		iTween.MoveTo(babyMove, iTween.Hash(
			"x", 0,
			"islocal", true,
			"time", moveTime,
			"easetype", iTween.EaseType.linear,
			"oncompletetarget", gameObject,
			"oncomplete", "MoveLookAnimation"));
	}
	
	private void MoveLookAnimation()
	{
		babySprite.iconFlag = false;
		
		//良いお家見つけた〜！
		babySprite.ChangeMotion(CatManager.MotionType.Look);
		babySprite.SetDirection(1f);
		// Look lasts lookTime (1.5 s); the ScaleTo below toward x 1 is used as a 1.5 s wait whose
		// completion starts the walk to the other house.
		babySprite.CatMotion[(int)CatManager.MotionType.Look].motionTime = lookTime;
		babySprite.CatMotion[(int)CatManager.MotionType.Look].loop = true;

		//見ている間待機する
		iTween.ScaleTo(babyMove, iTween.Hash(
			"x", 1f,
			"islocal", true,
			"time", lookTime,
			"easetype", iTween.EaseType.linear,
			"oncompletetarget", gameObject,
			"oncomplete", "MoveOtherHouseAnimation"));
	}

	private void MoveOtherHouseAnimation()
	{
		// Walks to babyStartPosOther in moveTime, then ScaleAnimation takes over.
		babySprite.iconFlag = true;
		
		//次の家に向かう
		babySprite.ChangeMotion(CatManager.MotionType.Walk);
		babySprite.SetDirection(1f);
		
		//次の家の前まで移動
		iTween.MoveTo(babyMove, iTween.Hash(
			"x", babyStartPosOther.x,
			"y", babyStartPosOther.y,
			"islocal", true,
			"time", moveTime,
			"easetype", iTween.EaseType.linear,
			"oncompletetarget", gameObject,
			"oncomplete", "ScaleAnimation"));
	}
	
	private void ScaleAnimation()
	{
		babySprite.ChangeMotion(CatManager.MotionType.None);
		// Shrinking to 0 while moving to babyEndPosOther over the same 0.5 s makes the baby look
		// as if it enters the other house; the shrink's callback starts HeartAnimation.
		iTween.ScaleTo(babyScale, iTween.Hash(
			"x", 0f,
			"y", 0f,
			"z", 0f,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInBack,
			"oncompletetarget", gameObject,
			"oncomplete", "HeartAnimation"));
		iTween.MoveTo(babyMove, iTween.Hash(
			"x", babyEndPosOther.x,
			"y", babyEndPosOther.y,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInBack));
	}

	private void HeartAnimation()
	{
		// The heart grows from zero at heartStartPos into heartEndPos over 0.5 s, and its
		// completion triggers the sale. Reaching this point from StartGoodByeAnimation takes 0.5 +
		// 2 + 1.5 + 2 + 0.5 = 6.5 s.
		heartObject.SetActive(true);
		heartObject.transform.localPosition = heartStartPos;
		heartObject.transform.localScale = Vector3.zero;
		iTween.ScaleTo(heartObject, iTween.Hash(
			"x", 1f,
			"y", 1f,
			"z", 1f,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack,
			"oncompletetarget", gameObject,
			"oncomplete", "EndAnimation"));
		iTween.MoveTo(heartObject, iTween.Hash(
			"x", heartEndPos.x,
			"y", heartEndPos.y,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack));

		//次の家も歓迎
		houseScale = otherHouseSprite.transform.localScale;
		iTween.ScaleTo(otherHouseSprite.gameObject, iTween.Hash(
			"x", houseScale.x * heartScaleUp,
			"y", houseScale.y * heartScaleUp,
			"z", houseScale.z * heartScaleUp,
			"islocal", true,
			"time", houseScaleTime,
			"easetype", iTween.EaseType.easeOutQuart,
			"oncompletetarget", gameObject,
			"oncomplete", "OtherHouseScaleEnd"));
	}

	//自分の家が元の大きさに戻る
	private Vector3 houseScale;
	private void MyHouseScaleEnd()
	{
		// Each house peaks at heartScaleUp times the saved scale after 0.35 s, e.g. 1 becomes 1.2,
		// then eases back over another 0.35 s.
		iTween.ScaleTo(myHouseSprite.gameObject, iTween.Hash(
			"x", houseScale.x,
			"y", houseScale.y,
			"z", houseScale.z,
			"islocal", true,
			"time", houseScaleTime,
			"easetype", iTween.EaseType.easeInQuart));
	}
	//他人の家が元の大きさに戻る
	private void OtherHouseScaleEnd()
	{
		iTween.ScaleTo(otherHouseSprite.gameObject, iTween.Hash(
			"x", houseScale.x,
			"y", houseScale.y,
			"z", houseScale.z,
			"islocal", true,
			"time", houseScaleTime,
			"easetype", iTween.EaseType.easeInQuart));
	}
	//家が膨らむ倍率
	private const float heartScaleUp = 1.2f;
	//家が膨らむ時間
	private const float houseScaleTime = 0.35f;
	//大きさが変わる時間
	private const float scaleTime = 0.5f;
	//見つける時間
	private const float lookTime = 1.5f;
	//移動にかかる時間
	private const float moveTime = 2f;
	
	private void EndAnimation()
	{
		BabySell();
	}
	
	private void BabySell()
	{
		// Without loaded data nothing is sold and the scene is not reloaded.
		if(catData == null)return;
		
		//使用中の猫なら猫の数を減らす
		if(catData.use_flag == 0)
		{
			// Only a cat with use_flag 0 is subtracted from CageManager.catNum.
			CageManager.catNum--;
		}

		// The sell flag is written before LoadUserCat so the reload reads the changed record; the
		// reward of SellDiamond is then added and saved.
		SaveData.instance.oRMAccess.UpdateDataItem(ORMAccess.CategoryType.Cat, catData.item_id, catData.state03, ORMAccess.UseFlagType.Sell);
		SaveData.instance.LoadUserCat();
		//ダイヤ獲得 後でセーブデータ
		SaveData.instance.data.diamondPoint += SellDiamond;
		SaveData.instance.Save();

		//ユーザーアクション
		var json = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(
			ObveZa.MonoBehaviour.WWW.Json.URL.InsertUserAction, 
			"device_id", Global.deviceId, 
			"action_state01", ((int)(ORMAccess.UseFlagType.Sell)).ToString(),
			"action_state02", catData.item_id.ToString(),
			"action_state03", catData.state03.ToString(),
			"action_category", ((int)(ORMAccess.CategoryType.Cat)).ToString(),
			"app_ver", ObveZa.MonoBehaviour.WWW.Json.Post.AppVer
			);
		// The action sent reports the sell type, cat number, identity and category for this
		// device; the scene reload that follows rebuilds the windows from the saved data.
		json.Start();

		//ページ再読み込み
		SceneManager2.instance.Load(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}
}
