/*
 * Runs the training stamina meter, the coin-gain popup, the level-up and unlock windows, and
 * stamina recovery, all driven from SaveData. Update rebuilds the meter every frame from the
 * current level's stamina cap and trainingStaminaTimer, and it hands the meter to
 * StaminaRecoveryAnimation while a refill count-up is playing. The static flags StaminaWindowFlag
 * and Video keep their values across instances and scene loads: StaminaWindowFlag limits the
 * automatic recovery window to one opening and controls the plus button, and Video switches the
 * recovery amount to the video-reward value.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainingLevelManager : MonoBehaviour {
	//Window
	public MessageWindow	trainingLevelUpWindow;

	//TrainingLevelMeter
	public TrainingLevelMeter	trainingLevelMeter;

	//TrainingEffect
	public TrainingEffect	trainingEffectBase;

	public UILabel	levelLabel;

	public UILabel	staminaTimeLabel;

	//体力表示
	public UISprite	trainingLife;

	public GameObject staminaMeterParent;

	public UILabel staminaNumLabel;

	public UISprite staminaFreeSprite;

	[SerializeField]
	private GameObject staminaPlusButton;

	public UISprite itemSprite;

	public BuyDiamondButton recoveryButton;

	public MessageWindow diamondShopWindow;

	public MessageWindow recoverySuccess;

	public UILabel recoveryLabel;

	public UILabel getLabel;

	[SerializeField]
	private GameObject particlePos;

	[SerializeField]
	public ParticleSystem staminaParticle;

	/// <summary>
	/// The particle marker's x position runs from 0 at an empty meter to this value at a full one.
	/// </summary>
	private const float baseParticlePos = 120;

	// ハム子開放のチェック用
	public CageManager cageManager;

	private const int OpenRecoveryLimit = 10;

	// 広告視聴後のレベルアップかどうか（動画広告の視聴完了時点で true)
	public static bool Video = false;

	private static bool StaminaWindowFlag = false;

	[SerializeField]
	private UISprite coinNumSprite;

	[SerializeField]
	private UISprite coinNumFrame;

	[SerializeField]
	private UILabel coinNumLabel;

	[SerializeField]
	private GameObject rouletteButton;

	private const float CoinNumStartClearlyDispTime = 0.5f;

	private float coinNumStartClearDsipTimer;

	private const float CoinNumDispTime = 2.5f;

	private const float CoinNumClearlyDispTime = 2f;

	private float coinNumDispTimer;

	[SerializeField]
	private MessageWindow unlockWindow;

	[SerializeField]
	private UISprite unlockWindowSprite;

	[SerializeField]
	private BannerAdBalance bannerAdBalance;

	[SerializeField]
	private UISprite playgroundFinger;

	private Vector3 playgroundFingerDefaultPos;

	public static bool PlaygroundFinger = false;

	public enum UnlockType
	{
		DressUp,

		Max
	}

	public class Unlock
	{
		public int level;

		public string message;

		public string spriteName;

		public int spriteWidth;

		public int spriteHeight;

		public System.Action action;
	}

	private List<Unlock> unlockList = new List<Unlock>
	{
		new Unlock
		{
			// UpdateUnlockList overwrites this level with DiamondShop.DressUpUnlockLevel on the
			// first Update, so this initial value only holds before that.
			level = OpenRecoveryLimit,
			message = "258",
			spriteName = "Sprite13",
			spriteWidth = 100,
			spriteHeight = 90,
			action = () => { PlaygroundFinger = false; }
		},
	};

	private bool dressUpFlag;

	private bool staminaAnimeFlag = false;

	private int recoveryNum;

	private int recoveryCount = 0;

	/// <summary>
	/// Seconds between count-up steps; InitStaminaAnimation sets it to 1/cap, so a full refill
	/// animation lasts about one second at any cap.
	/// </summary>
	private float animeSpan = 0.02f;

	private float animeCount = 0;

	void Start () {

		// VisitManger でも追加しているのでそっち側をメインに使う
		if (VisitManager.VisitMode)
		{
			// In visit mode the meter is hidden and none of the setup below runs.
			staminaMeterParent.SetActive(false);
			return;
		}

		if (CageManager.DressUpScene)
		{
			PlaygroundFinger = false;
		}

		SetTrainingLife();

		recoveryButton.itemType = BuyDiamondButton.ItemType.TrainingStamina;

		if(SaveData.instance.TrainingStamina <= 0)
		{
			// Starting with no stamina sets the flag, which stops Update from auto-opening the
			// recovery window and lets UpdateStaminaButton show the plus button instead.
			StaminaWindowFlag = true;
		}

		if(cageManager != null)
		{
			cageManager.SetDressLock();
		}

		InitFinger();

		dressUpFlag = CageManager.DressUpScene;

	}

	public void OpenTrainingLevelUpWindow()
	{
		// Returning when the window is already open prevents reopening it and replaying the sound
		// effect.
		if(trainingLevelUpWindow == null || trainingLevelUpWindow.gameObject.activeSelf)
		{
			return;
		}

		trainingLevelUpWindow.Open();

		levelLabel.text = LocalizationCustom.Get("344") + " " + ChangeLevelNum() + LocalizationCustom.Get("345");

		if(getLabel != null)
		{
			getLabel.text = LocalizationCustom.Get("630");
		}

		SoundManager.PlaySE("TrainingLevelUp", true);

	}

	private void CloseTrainingLevelUpWindow()
	{
		trainingLevelUpWindow.Close();
	}

	public void AddLevelPoint(int num, bool staminaDown, Vector3 pos, Vector3 scl)
	{
	}

	private void CreateEffect(TrainingEffect.EffectType type, int num, Vector3 pos, Vector3 scl)
	{
		if(trainingEffectBase)
		{
			// The clone goes under the template's parent, and its scale and position are set
			// before Init because Init reads them to place the tween.
			TrainingEffect tmpTrainingEffect = Instantiate(trainingEffectBase) as TrainingEffect;

			tmpTrainingEffect.transform.parent = trainingEffectBase.transform.parent;
			tmpTrainingEffect.transform.localScale = scl;
			tmpTrainingEffect.transform.localPosition = pos;

			tmpTrainingEffect.gameObject.SetActive(true);

			tmpTrainingEffect.Init(type, num);
		}
	}

	/// <summary>
	/// Returns 1 plus the index of the first threshold above trainingExp, skipping null entries.
	/// With thresholds [10, 30, 60], an exp of 25 gives 2. An exp of 70 matches none, so the result
	/// is Count (3), the top level. The result is always at least 1, so callers can index
	/// trainingList with the result minus 1.
	/// </summary>
	public static int ChangeLevelNum()
	{
		if(SaveData.instance == null || SaveData.instance.data == null)
		{
			return 1;
		}

		int exp = SaveData.instance.data.trainingExp;

		if(SaveData.instance.trainingList == null || SaveData.instance.trainingList.Count <= 0)
		{
			return 1;
		}

		for(int i=0, iMax=SaveData.instance.trainingList.Count;i<iMax;i++)
		{
			if(SaveData.instance.trainingList[i] == null)
			{
				continue;
			}

			if(exp < SaveData.instance.trainingList[i].exp)
			{
				return i+1;
			}
		}

		return SaveData.instance.trainingList.Count;

	}

	public void GiveCoin(int coinNum, Vector3 pos, Vector3 scl, bool staminaDown)
	{
		if(VisitManager.VisitMode)
		{
			return;
		}

		// コイン
		if(DiamondShop.StrokeCoinFlag)
		{
			// A coin is paid when stamina remains, while the free-stroke timer runs, or when the
			// action doesn't use stamina; every payout restarts the popup timer.
			if(SaveData.instance.TrainingStamina > 0 || SaveData.instance.data.strokeFreeTimer > 0 || !staminaDown)
			{
				SaveData.instance.data.coinNum += coinNum;
				CreateEffect(TrainingEffect.EffectType.Coin, coinNum, pos, scl);
				PlayCoinNum();
			}
		}

	}

	void Update(){

		// The cap is tmpNum stamina units, so the timer's full value is tmpNum × StaminaTime, and
		// tmpTrainingLifeTimer is the time left until full.
		int tmpNum = SaveData.instance.trainingList[ChangeLevelNum()-1].stamina;

		float tmpTrainingLifeTimer = (float)tmpNum * SaveData.StaminaTime - SaveData.instance.data.trainingStaminaTimer;

		bool recoveryFlag = SaveData.instance.data.strokeFreeTimer > 0 ? true : false;

		staminaTimeLabel.gameObject.SetActive(!staminaAnimeFlag);

		StaminaRecoveryAnimation();

		if(!staminaAnimeFlag)
		{
			if(recoveryFlag)
			{
				// 回復中の場合
				staminaTimeLabel.gameObject.SetActive(true);
				// Formats the free-stroke time as mm:ss; for example, 125 seconds shows 02:05.
				staminaTimeLabel.text = ""
					+ ((int)SaveData.instance.data.strokeFreeTimer / 60).ToString("00") + ":" + ((int)SaveData.instance.data.strokeFreeTimer % 60).ToString("00");
			}
			else if(SaveData.instance.TrainingStamina >= tmpNum)
			{
				// スタミナ回復中かつ最大値の場合
				staminaTimeLabel.gameObject.SetActive(false);
			}
			else
			{
				staminaTimeLabel.gameObject.SetActive(true);
				// Shows the time left inside the current stamina unit. If StaminaTime were 300 and
				// 450 seconds remained, then 450 % 300 = 150 would show 02:30.
				staminaTimeLabel.text = "" + ((int)tmpTrainingLifeTimer % SaveData.StaminaTime / 60).ToString("00") + ":" + ((int)tmpTrainingLifeTimer % 60).ToString("00");
			}

			float tmpFill = SaveData.instance.data.trainingStaminaTimer / ((float)tmpNum * (float)SaveData.StaminaTime);
			// Moves the fill 20% of the way toward the target each frame, so 0.5 heading for 1.0
			// becomes 0.6, which gives a smooth approach.
			trainingLife.fillAmount += (tmpFill - trainingLife.fillAmount) * 0.2f;

			staminaNumLabel.text = SaveData.instance.TrainingStamina.ToString();
			staminaNumLabel.gameObject.SetActive(!recoveryFlag);

		}

		if(particlePos != null)
		{
			particlePos.transform.localPosition = new Vector3(baseParticlePos * trainingLife.fillAmount, particlePos.transform.localPosition.y, particlePos.transform.localPosition.z);
		}

		if(staminaFreeSprite != null)
		{
			staminaFreeSprite.gameObject.SetActive(recoveryFlag);
		}

		// The flag check makes this fire only once at zero stamina, because OpenRecoveryWindow
		// sets the flag when it succeeds.
		if(DiamondShop.RecoveryStaminaFlag && !StaminaWindowFlag && SaveData.instance.TrainingStamina <= 0)
		{
			OpenRecoveryWindow();
		}

		UpdateCoinNumLabel();

		UpdateFinger();

		UpdateUnlockList();

		UpdateStaminaButton();
	}

	public void OpenRecoveryWindow()
	{
		int recoveryId = 18;

		if(BuyDiamondButton.itemList[recoveryId] != null)
		{
			// The price of the entry at recoveryId is overwritten before the window opens; if that
			// entry is null, the window is not opened and the flag stays clear, so the next frame
			// tries again.
			BuyDiamondButton.itemList[recoveryId].itemPrice = DiamondShop.RecoveryStaminaPrice;
			recoveryButton.OpenBuyWindow();
			StaminaWindowFlag = true;
		}
	}

	private void AddTrainingLife(float num)
	{
		int tmpNum = SaveData.instance.trainingList[ChangeLevelNum()-1].stamina;

		SaveData.instance.data.trainingStaminaTimer += num;
		// Clamps the timer to the range from 0 up to the level's cap.
		if(SaveData.instance.data.trainingStaminaTimer >= tmpNum * SaveData.StaminaTime)
		{
			SaveData.instance.data.trainingStaminaTimer = tmpNum * SaveData.StaminaTime;
		}
		else if(SaveData.instance.data.trainingStaminaTimer <= 0)
		{
			SaveData.instance.data.trainingStaminaTimer = 0;
		}
	}

	private void SetTrainingLife()
	{
		if(SaveData.instance == null || SaveData.instance.data == null || SaveData.instance.trainingList == null || trainingLife == null || particlePos == null)
		{
			return;
		}
		int tmpNum = SaveData.instance.trainingList[ChangeLevelNum()-1].stamina;

		// Sets the fill directly, without the easing that Update uses, so the meter starts at its
		// true value.
		trainingLife.fillAmount = SaveData.instance.data.trainingStaminaTimer / ((float)tmpNum * (float)SaveData.StaminaTime);

		particlePos.transform.localPosition = new Vector3(baseParticlePos * trainingLife.fillAmount, particlePos.transform.localPosition.y, particlePos.transform.localPosition.z);
	}

	private void OpenSuccessWindow()
	{
		AddStamina();

		if(recoverySuccess != null)
		{
			// A video-reward recovery marks the success window to open and resets Video, so the
			// next recovery counts as a purchase again.
			if(Video)
			{
				if(recoverySuccess != null)
				{
					recoverySuccess.openFlag = true;
				}
				Video = false;
				recoveryLabel.text = LocalizationCustom.Get("521");
			}
			else
			{
				recoveryLabel.text = LocalizationCustom.Get(BuyDiamondButton.GetCurrencyType(recoveryButton.itemType) == BuyDiamondButton.CurrencyType.Coin ? "257" : "113");
			}
		}

	}
	 
	private void AddStamina()
	{
		if(Video)
		{
			// A video adds a fixed number of stamina units, while a purchase passes 99999, which
			// AddTrainingLife clamps down to the cap whenever the cap is smaller, and then starts
			// the count-up animation.
			AddTrainingLife(DiamondShop.RecoveryStaminaVideoValue * SaveData.StaminaTime);
		}
		else
		{
			// 体力全回復
			AddTrainingLife(99999);
			InitStaminaAnimation();
		}

		// Clearing the flag re-arms the automatic recovery window for the next time stamina
		// reaches zero.
		StaminaWindowFlag = false;
	}

	private void CloseRecoveryWindow()
	{
	}

	public void PlayCoinNum()
	{
		// Restarts the 2.5-second popup, which fades in over the first 0.5 seconds and fades out
		// over the last 0.5 seconds.
		coinNumDispTimer = CoinNumDispTime;
	}

	private void UpdateCoinNumLabel()
	{
		if(coinNumLabel == null || coinNumSprite == null)
		{
			return;
		}

		// The popup stays hidden while the roulette button is active, and its fade-in progress is
		// reset.
		if(rouletteButton != null && rouletteButton.activeInHierarchy)
		{
			coinNumSprite.alpha = 0;
			coinNumStartClearDsipTimer = 0;
		}
		else if(coinNumDispTimer > 0)
		{
			coinNumDispTimer -= Time.deltaTime;
			if(coinNumDispTimer <= 0)
			{
				coinNumDispTimer = 0;
			}

			float alpha = 0;

			// Fade-in phase: alpha rises with the start timer until 0.5 seconds pass or the
			// display timer drops below 2.
			if(coinNumStartClearDsipTimer < CoinNumStartClearlyDispTime && coinNumDispTimer >= CoinNumClearlyDispTime)
			{
				coinNumStartClearDsipTimer += Time.deltaTime;
				
				alpha = coinNumStartClearDsipTimer / CoinNumStartClearlyDispTime;
			}
			else
			{
				float diff = CoinNumDispTime - CoinNumClearlyDispTime;
				
				if(diff <= 0)
				{
					diff = 0.001f;// 0除算回避
				}
				
				// Fade-out phase: alpha is the remaining time over 0.5, so 0.25 seconds left gives
				// 0.5. Setting the start timer to match means a new PlayCoinNum resumes the
				// fade-in from the current alpha instead of from zero.
				alpha = coinNumDispTimer / diff;
				
				coinNumStartClearDsipTimer = alpha * CoinNumStartClearlyDispTime;
			}

			coinNumSprite.alpha = alpha;
			coinNumLabel.text = "" + SaveData.instance.data.coinNum + "";
		}
		else
		{
			coinNumSprite.alpha = 0;
			coinNumStartClearDsipTimer = 0;
		}
	}

	public void OpenUnlockWindow()
	{
		if(unlockWindow != null)
		{
			Unlock tmpUnlock = null;

			int level = ChangeLevelNum();

			for(int i=0, iMax=unlockList.Count; i<iMax; i++)
			{
				if(unlockList[i] == null)
				{
					continue;
				}

				// Only an entry whose level equals the current level opens the window; any other
				// level falls back to the information dialog.
				if(unlockList[i].level == level)
				{
					tmpUnlock = unlockList[i];
					break;
				}
			}

			if(tmpUnlock == null)
			{
				NoUnlockPlay();
				return;
			}

			if(unlockWindowSprite != null)
			{
				// 画像差し替え
				unlockWindowSprite.spriteName = LocalizationCustom.Get(tmpUnlock.spriteName);

				unlockWindowSprite.SetDimensions(tmpUnlock.spriteWidth, tmpUnlock.spriteHeight);
			}

			unlockWindow.text = LocalizationCustom.Get(tmpUnlock.message);
			
			if(tmpUnlock.action != null)
			{
				// The entry's action runs before the window opens; the DressUp entry uses it to
				// hide the playground finger.
				tmpUnlock.action();
			}

			unlockWindow.Open();
		}
		else
		{
			NoUnlockPlay();
		}
	}

	private void NoUnlockPlay()
	{
		MainManager.instance.OpenInformationDialog(5);
	}

	private void InitFinger()
	{
		if(playgroundFinger != null)
		{
			playgroundFingerDefaultPos = playgroundFinger.gameObject.transform.localPosition;
		}
	}

	private void UpdateFinger()
	{
		if(playgroundFinger == null)
		{
			return;
		}

		// Resetting to the stored position each frame before adding the banner offset keeps the
		// offset from building up.
		playgroundFinger.gameObject.transform.localPosition = playgroundFingerDefaultPos;

		playgroundFinger.gameObject.SetActive(PlaygroundFinger);

		// 次公開されるアイテムの指を動かした時、バナー広告が表示されているか
		if(bannerAdBalance != null && bannerAdBalance.success)
		{
			playgroundFinger.gameObject.transform.localPosition += bannerAdBalance.differencePos;
		}
	}

	private void UpdateUnlockList()
	{
		for(int i=0, iMax=unlockList.Count; i<iMax; i++)
		{
			if(unlockList[i] == null)
			{
				continue;
			}

			// Entries are matched to UnlockType by list position, so the first entry is treated as
			// DressUp.
			if(i == (int)UnlockType.DressUp)
			{
				unlockList[i].level = DiamondShop.DressUpUnlockLevel;
			}
		}
	}

	private void UpdateStaminaButton()
	{
		// 着せ替え画面で、ハム子が触れないのと、背景で引っ掛かるような不具合のため
		// 体力回復ウィンドウが表示されていないときは非アクティブにする
		if(!dressUpFlag && staminaPlusButton != null)
		{
			int index = ChangeLevelNum() - 1;
			bool isMax = false;

			// At or above the level's cap, the flag is cleared and the plus button is hidden.
			if(SaveData.instance != null && SaveData.instance.trainingList != null && SaveData.instance.trainingList.Count > index && index >= 0 &&  SaveData.instance.TrainingStamina >= SaveData.instance.trainingList[index].stamina)
			{
				isMax = true;
				StaminaWindowFlag = false;
			}
			staminaPlusButton.SetActive(StaminaWindowFlag && !isMax);
		}
	}

	private void InitStaminaAnimation()
	{
		if(SaveData.instance == null || SaveData.instance.data == null)
		{
			return;
		}

		// While free strokes run, no count-up plays, and only the success window is marked to
		// open.
		if(SaveData.instance.data.strokeFreeTimer > 0)
		{
			if(recoverySuccess != null)
			{
				recoverySuccess.openFlag = true;
			}
			return;
		}
		recoveryNum = SaveData.instance.trainingList[ChangeLevelNum()-1].stamina;
		staminaAnimeFlag = true;
		recoveryCount = 0;
		animeCount = 0;
		// With a cap of 20, each step waits 0.05 seconds.
		animeSpan = 1 / (float)recoveryNum;

		if(particlePos!=null)
		{
			particlePos.SetActive(true);
		}

		if(staminaParticle != null)
		{
			staminaParticle.Simulate(0f);
			staminaParticle.Play();
		}
	}

	private void StaminaRecoveryAnimation()
	{
		if(!staminaAnimeFlag)
		{
			return;
		}

		if(SaveData.instance == null)
		{
			return;
		}

		// Advances at most one step per frame, and only after animeSpan seconds have built up
		// since the previous step.
		if(animeSpan <= animeCount)
		{
			float num = (float)recoveryCount / (float)recoveryNum;;

			if(trainingLife!=null)
			{
				// Eases the fill 40% of the way toward count/cap on each step.
				trainingLife.fillAmount += (num - trainingLife.fillAmount) * 0.4f;
			}

			if(staminaNumLabel!=null)
			{
				staminaNumLabel.text = recoveryCount.ToString();
			}

			recoveryCount++;

			animeCount = 0;

			// The count-up ends when the shown count reaches the stored stamina; the particles
			// then stop and the success window is marked to open.
			if(recoveryCount >= SaveData.instance.TrainingStamina)
			{
				staminaAnimeFlag = false;

				if(particlePos!=null)
				{
					particlePos.SetActive(false);
				}

				if(staminaParticle != null)
				{
					staminaParticle.Stop();
				}

				if(recoverySuccess != null)
				{
					recoverySuccess.openFlag = true;
				}
			}
		}
		animeCount += Time.deltaTime;
	}
}
