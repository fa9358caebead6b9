/*
 * Shows one cat's name, stroke count and affection gauge. Open records the cat's keys, draws its
 * image, loads fresh data and opens the status window. After that, Update re-reads the record from
 * the database about once a second while the window's openFlag stays set. UpdateStatus restarts
 * the timer each time it runs, even when no record is found, and in that case leaves the labels
 * unchanged.
 */
using UnityEngine;

public class CatInfoWindow : MonoBehaviour
{
	[SerializeField]
	private UILabel		titleLabel;

	public MessageWindow	catStatusWindow;
	public NameInputWindow	catNameInputWindow;

	public UISprite catSprite;
	public UILabel	catNameLabel;
	public UILabel	strokeNumLabel;
	public UISprite loveBarSprite;
	public UILabel	loveMaxLabel;

	public Mst_Cat			catMst;
	public Tbl_User_Item	catData;

	private int catNo;
	private int identityNo;

	private const float UpdateTime = 1.0f;
	public float updateTimer = UpdateTime;

	void Awake()
	{}

	void Start()
	{}

	void Update()
	{
		if (!catStatusWindow.openFlag)
		{
			return;
		}

		// The timer only counts down from a positive value, and UpdateStatus puts it back to
		// UpdateTime, so refreshes repeat each second.
		if (updateTimer > 0.0f)
		{
			updateTimer -= Time.deltaTime;

			// 経過時刻が0を切ったなら情報を更新する
			if (updateTimer <= 0.0f)
			{
				UpdateStatus();
			}
		}
	}

	/**
	 * ステータスを更新する
	 **/
	private void UpdateStatus()
	{
		updateTimer = UpdateTime;

		// データベースから最新情報をもらって
		catData = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo);
		if (catData != null)
		{
			// mst情報も取っておく
			catMst = SaveData.instance.GetMstCat(catData.item_id);

			// 名前設定
			catNameLabel.text = catData.name;
			// An empty saved name falls back to the cat's master name.
			if (catNameLabel.text == string.Empty)
			{
				catNameLabel.text = catMst.GetName(LocalizationCustom.LocalizeType.Normal);
			}

			titleLabel.text = catMst.GetName(LocalizationCustom.LocalizeType.Normal);

			// 撫で数
			if (catData.state01 > 0)
			{
				strokeNumLabel.text = catData.state01.ToString();
			}
			else
			{
				strokeNumLabel.text = "0";
			}

			// 好感度
			int tmp = catData.state06;
			// Affection is clamped to 0..100. A value of 130 gives a full bar (1.0) and shows the
			// max label, 45 fills the bar to 0.45, and -5 leaves it empty.
			if (tmp > 100)
			{
				tmp = 100;
			}
			else if (tmp < 0)
			{
				tmp = 0;
			}

			// 好感度MAX
			loveMaxLabel.gameObject.SetActive(tmp >= 100);

			// 好感度ゲージ
			loveBarSprite.fillAmount = (float)tmp / 100f;
		}
	}

	// 開く
	public void Open(int catNo, int identityNo)
	{
		this.catNo = catNo;
		this.identityNo = identityNo;

		// ねこの画像設定
		CatManager.SetImageNGUI(catSprite, catNo);

		UpdateStatus();
		this.catStatusWindow.Open();
	}

	// ボタン系 ====================================
	// 名前入力ウィンドウを開く
	private void OpenCatNameInputWindow()
	{
		// Uses the keys stored by Open, so Open must have run first.
		this.catNameInputWindow.OpenCatName(catNo, identityNo);
	}
}
