/*
 * Drives the city header: readouts for coins, diamonds, level and experience, plus buttons for the
 * showroom, babyroom, paradise, events and missions. Start decides which parts show, most of them
 * only in the Cage scene, and there it asks the server for paradise status to set the notice,
 * reward icon and construction timer. Update moves the coin display toward the saved total minus
 * the static MinusCoin over about DispFrame frames, steps the diamond dummy offset by one per
 * frame, and refreshes the level and babyroom timers. The button handlers share isConnecting,
 * which ignores a second click while one of their requests is pending.
 */
using Cross;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using CF;
using CF.Json;

public class CityHeader : MonoBehaviour {

	[SerializeField] private GameObject expObject = null;
	[SerializeField] private GameObject coinObject = null;
	[SerializeField] private GameObject animalObject = null;
	[SerializeField] private UILabel levelLabel = null;
	[SerializeField] private UISprite expMeter = null;
	[SerializeField] private UILabel expLabel = null;
	[SerializeField] private UISprite loveMaxFlag = null;

	[SerializeField] private GameObject showroomButton = null;
	[SerializeField] private GameObject showroomNotice = null;

	[SerializeField] private GameObject babyroomButton = null;
	[SerializeField] private GameObject babyroomNotice = null;
	[SerializeField] private GameObject babyroomNameObject = null;
	[SerializeField] private UILabel babyroomTimeLabel = null;

	[SerializeField] private GameObject paradiseButton = null;
	[SerializeField] private GameObject paradiseNotice = null;
	[SerializeField] private GameObject paradiseConstructionObject = null;
	[SerializeField] private UILabel paradiseTimeLabel = null;
	[SerializeField] private UISprite paradiseRewardSprite = null;
	[SerializeField] private MessageWindow paradiseLoadingWindow = null;
	[SerializeField] private MessageWindow paradiseFailedLoadWindow = null;
	[SerializeField] private ParadiseRewardWindow paradiseRewardWindow = null;

	[SerializeField] private GameObject eventButton = null;

	[SerializeField] private GameObject missionButton = null;

	[SerializeField] private List<UILabel> coinNumList = new List<UILabel>();

	/// <summary>
	/// dispCoin is the number on screen, coinNumPrev is the last target seen, and addNum is the
	/// per-frame step, recomputed only when the target changes.
	/// </summary>
	private int dispCoin;
	private int coinNumPrev;
	private int addNum;
	private const int DispFrame = 60;//完成まで所要するフレーム数

	private bool isCage;

	/// <summary>
	/// While either dummy value is nonzero or they differ, the dummy label replaces the real one
	/// and shows diamondPoint minus diamondDummyNow.
	/// </summary>
	public UILabel diamondNum = null;
	public UILabel diamondNumDummy = null;
	public int diamondDummy = 0;
	public int diamondDummyNow = 0;

	/// <summary>
	/// Offset that Update subtracts from the saved coin count; AddMinusCoin grows it and Start
	/// resets it.
	/// </summary>
	private static int MinusCoin = 0;

	void Start(){
		MinusCoin = 0;
		// Starts the display at the saved total, so nothing counts up on entry.
		dispCoin = coinNumPrev = SaveData.instance.data.coinNum;
		isCage = SceneManager.GetActiveScene().name == "Cage";
		if (expObject != null) {
			expObject.SetActive (isCage);
		}
		if (coinObject != null) {
			coinObject.SetActive (isCage);
		}
		if (animalObject != null) {
			animalObject.SetActive (isCage);
		}

		if (showroomButton != null) {
			showroomButton.SetActive (DiamondShop.ShowroomFlag && isCage);
			// The notice is set only when the button is shown and the notice span is positive.
			if (showroomButton.activeSelf && DiamondShop.ShowroomNoticeSpan > 0) {
				showroomNotice.SetActive (ShowroomManager.OldShowroomDatetime < ShowroomManager.NowShowroomDatetime);
			}
		}

		if (babyroomButton != null) {
			babyroomButton.SetActive (isCage && BabyroomManager.CheckLevel);
		}
		if (babyroomNotice != null) {
			babyroomNotice.SetActive (isCage && BabyroomManager.Initial);
		}

		if (missionButton != null) {
			// The mission button needs Cage, either the mission flag or a started mission, and
			// CheckReceive for All returning false.
			missionButton.SetActive (isCage && (DiamondShop.MissionFlag || SaveData.instance.data.isStartMission) && !CityMissionManager.CheckReceive (CityMissionManager.MissionType.All));
		}

		if (paradiseButton != null) {
			paradiseButton.SetActive (isCage);
		}
		// The paradise extras start hidden, and the status reply below may turn them on.
		if (paradiseNotice != null) {
			paradiseNotice.SetActive (false);
		}
		if (paradiseRewardSprite != null) {
			paradiseRewardSprite.gameObject.SetActive (false);
		}
		if (paradiseConstructionObject != null) {
			paradiseConstructionObject.SetActive (false);
		}

		if (eventButton != null) {
			eventButton.SetActive(isCage && EventManager.IsActive);
		}

		if (isCage) {
			// Taken before the request; when true, the reply does not show the reward icon.
			bool isGetReward = paradiseRewardWindow.Check ();
			new JsonController<ParadiseManager.ParadiseStatusJson> (
				URL.LoginParadise,
				(ParadiseManager.ParadiseStatusJson r) => {
					// The notice lights when the server point id is newer than the saved one, but
					// a shown reward icon replaces it.
					bool isLight = (SaveData.instance.data.paradisePointId < r.pointId);
					if (!SaveData.instance.data.isGetParadiseReward && !isGetReward && r.rewardVolume > 0 && paradiseRewardSprite != null) {
						paradiseRewardSprite.gameObject.SetActive (true);
						paradiseRewardSprite.spriteName = FriendManager.GetMoneyTypeSpriteName (r.rewardType);
						isLight = false;
					}

					if (paradiseNotice != null) {
						paradiseNotice.SetActive (isLight);
					}
					DateTime nowDatetime = DateTime.Now;
					DateTime.TryParse (r.serverDateTime, out nowDatetime);
					// restHour is the largest Hours part among unfinished buildings, or -1 when
					// none remain. Hours excludes whole days, so 26 hours left counts as 2.
					int restHour = -1;
					for (int i = 0, j = r.buildingStatusList.Count; i < j; i++) {
						if (r.buildingStatusList [i].FinishDatetime > nowDatetime) {
							TimeSpan timeSpan = r.buildingStatusList [i].FinishDatetime - nowDatetime;
							if (restHour < timeSpan.Hours) {
								restHour = timeSpan.Hours;
							}
						}
					}

					if (paradiseConstructionObject != null) {
						paradiseConstructionObject.SetActive (restHour >= 0);
					}
					if (paradiseTimeLabel != null) {
						paradiseTimeLabel.gameObject.SetActive (restHour >= 0);
						if (paradiseTimeLabel.gameObject.activeSelf) {
							// Under an hour shows a fixed localized text; otherwise the hour count
							// is followed by a localized suffix.
							if (restHour == 0) {
								paradiseTimeLabel.text = LocalizationCustom.Get ("1000", LocalizationCustom.LocalizeType.Button);
							} else {
								paradiseTimeLabel.text = restHour.ToString () + LocalizationCustom.Get ("254", LocalizationCustom.LocalizeType.Button);
							}
						}
					}

				},
				()=>{},
				"device_id", Global.deviceId,
				"os", 0
			);
		}
	}
	
	void Update(){
		if (SaveData.instance == null) {return;}
		// The target is the saved coins minus MinusCoin.
		int currentNum = (int)(SaveData.instance.data.coinNum - MinusCoin);
		bool isChange = false;
		if (currentNum != coinNumPrev) {
			isChange = true;
			coinNumPrev = currentNum;
		}
		// On a target change the step is the gap divided by DispFrame, at least 1, and the final
		// step clamps to the target. From 100 to 700 that is 10 per frame for 60 frames; a gap of
		// 30 gives 0, raised to 1, so it takes 30 frames.
		if (dispCoin < currentNum) {
			if (isChange) {
				addNum = (currentNum - dispCoin) / DispFrame;
			}
			if (addNum <= 0) {
				addNum = 1;
			}
			dispCoin += addNum;
			if (dispCoin > currentNum) {
				dispCoin = currentNum;
			}
		} else if (dispCoin > currentNum) {
			if (isChange) {
				addNum = (dispCoin - currentNum) / DispFrame;
			}
			if (addNum <= 0) {
				addNum = 1;
			}
			dispCoin -= addNum;
			if (dispCoin < currentNum) {
				dispCoin = currentNum;
			}
		}
		for (int i = 0, j = coinNumList.Count; i < j; i++) {
			if (coinNumList [i] == null) {continue;}
			coinNumList [i].text = dispCoin.ToString ();
		}

		//ダイア
		UpdateDiamond();

		if (levelLabel != null && expMeter != null && expLabel != null) {
			SaveData.Level level = SaveData.instance.GetLevel ();
			if (level != null && level.currentLevel != null) {
				levelLabel.text = level.currentLevel.id.ToString ();
				if (level.nextLevel != null) {
					// The fill is training exp over the next level's exp; at the top level the
					// meter is full and reads MAX.
					expMeter.fillAmount = (float)SaveData.instance.data.trainingExp / (float)level.nextLevel.exp;
					expLabel.text = SaveData.instance.data.trainingExp + "/" + level.nextLevel.exp;
				} else {
					expMeter.fillAmount = 1f;
					expLabel.text = "MAX";
				}
			}
		}
		if (loveMaxFlag != null) {
			loveMaxFlag.gameObject.SetActive (AnimalSelectWindow.LoveMaxAnimalNo > 0);
		}

		// The button can appear later once CheckLevel turns true. When it shows, it displays
		// Finish!, the remaining time, or, when neither applies, the name object.
		if (isCage && babyroomButton != null) {
			if (!babyroomButton.activeSelf) {
				babyroomButton.SetActive (isCage && BabyroomManager.CheckLevel);
			} else {
				string timeText = string.Empty;
				if (SaveData.instance.data.babyCareFinish) {
					timeText = "Finish!";
				} else if (SaveData.instance.data.babyRestTime > 0) {
					timeText = SaveData.TimeConvertToString ((int)SaveData.instance.data.babyRestTime);
				}
				bool isTimer = !string.IsNullOrEmpty (timeText);
				babyroomTimeLabel.text = timeText;
				babyroomTimeLabel.gameObject.SetActive (isTimer);
				babyroomNameObject.gameObject.SetActive (!isTimer);
			}
		}
	}

	public static void AddMinusCoin(int minusCoin){
		// The offset lasts until a header's Start resets it to 0.
		MinusCoin += minusCoin;
	}

	// Whether the player's level is needLevel or more; if not, openWindow makes the level label pop.
	public bool CheckLevel(int needLevel, bool openWindow){
		bool ok = SaveData.instance.GetCurrentLevelNum () >= needLevel;
		if (!ok && openWindow && levelLabel != null) {
			// ScaleFrom starts the label at 1.5 times its size and eases back over half a second.
			iTween.ScaleFrom (levelLabel.gameObject, iTween.Hash ("x", 1.5f, "y", 1.5f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		}
		return ok;
	}

	private void UpdateDiamond(){

		// diamondDummyNow moves one per frame toward diamondDummy, so a gap of 20 takes 20 frames.
		diamondNumDummy.gameObject.SetActive (diamondDummyNow != diamondDummy || diamondDummy != 0);

		if (diamondNumDummy.gameObject.activeSelf) {


			diamondNum.gameObject.SetActive (false);

			if (diamondDummyNow > diamondDummy) {
				diamondDummyNow--;
			} else if (diamondDummyNow < diamondDummy) {
				diamondDummyNow++;
			}

			diamondNumDummy.text = (SaveData.instance.data.diamondPoint - diamondDummyNow).ToString ();
			
		} else {
			diamondNum.gameObject.SetActive (true);
			diamondNum.text = SaveData.instance.data.diamondPoint.ToString ();
		}

	}

	private bool isConnecting = false;
	private const string PostDeviceId = "deviceId";
	public void ClickBabyroomButton(){
		// With a baby already, loads Babyroom directly. Otherwise it asks the server to start one:
		// a reply that needs an asset update opens UpdateWindow, and any other success sets the
		// first baby id and count before loading.
		if (SaveData.instance.data.babyCount > 0) {
			SceneManager2.instance.Load("Babyroom");
		} else {
			if (isConnecting) {return;}
			isConnecting = true;
			JsonOperation json = JsonManager.Create(
				URL.StartNewBaby, 
				(JsonOperation r) => {
					isConnecting = false;
					if(r == null){return;}
					BabyroomManager.BabyroomResult result = r.GetJson<BabyroomManager.BabyroomResult>();
					if(result == null || !result.resultSuccess){return;}
					if (AssetBundleLoadManager.CheckUpdateVersion(result.versionList)) {
						UpdateWindow.Open ();
						return;
					}else{
						SaveData.instance.data.babyId = 1;
						SaveData.instance.data.babyCount = 1;
						SceneManager2.instance.Load ("Babyroom");
					}
				},
				(JsonOperation r) => {
					// On failure the handler only clears the busy flag.
					isConnecting = false;
				},
				null,
				PostDeviceId, Global.deviceId
			);
			json.Start();
		}
	}
	/// <summary>
	/// パラダイス遷移用
	/// </summary>
	public void ClickParadiseButton()
	{

		if (isConnecting) {
			return;
		}
		// FailedParadise closes this loading window and opens the failure window.
		paradiseLoadingWindow.openFlag = true;
		isConnecting = true;
		new JsonController<ParadiseManager.ParadiseStatusJson> (
			URL.LoginParadise,
			SuccessLogin,
			FailedParadise,
			"device_id", Global.deviceId,
			"os", 0
		);
	}
	/// <summary>
	/// 接続失敗
	/// </summary>
	public void FailedParadise(){
		paradiseLoadingWindow.openFlag = false;
		paradiseFailedLoadWindow.openFlag = true;
		isConnecting = false;
	}
	/// <summary>
	/// Login成功時のワーク部分
	/// </summary>
	private void SuccessLogin(ParadiseManager.ParadiseStatusJson json){
		isConnecting = false;
		// A null reply only clears the busy flag; otherwise the status is stored on
		// ParadiseManager before the match search.
		if(json == null){return;}
		ParadiseManager.ParadiseStatus = json;

		LoginParadise();
	}


	/// <summary>
	/// パラダイスへのログイン
	/// </summary>
	private void LoginParadise()
	{
		// When the match search calls back, sets isNetwork to false and loads Paradise.
		NetworkManagerCustom.Instance.FindInternetMatch (
			() => {
				ParadiseManager.isNetwork = false;
				SceneManager2.instance.Load("Paradise");
			}
		);
	}
}
