/*
 * Refreshes the footer each frame from SaveData (life count, refill countdown or FULL, movie
 * button, shop notice) and loads the Stage scene on request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CityFooter : MonoBehaviour {

	[SerializeField] private UILabel lifeNumLabel = null;
	[SerializeField] private UILabel lifeTimeLabel = null;
	[SerializeField] private GameObject menuButton = null;

	[SerializeField] private GameObject movieObject = null;

	[SerializeField] private GameObject shopNoticeObject = null;

	void Start(){
		// The menu button appears only once the tutorial counter reaches 30.
		menuButton.SetActive(SaveData.instance.data.tutorial >= 30);
	}

	void Update(){
		if (SaveData.instance == null) {return;}

		if (SaveData.instance.data.chancePoint > 0) {
			lifeNumLabel.text = SaveData.instance.data.chancePoint.ToString();
		} else {
			lifeNumLabel.text = "0";
		}
		// Five or more lives shows FULL. Otherwise addChanceTimer is split into two-digit whole
		// minutes and seconds, so 125.7 reads 02:05.
		if (SaveData.instance.data.chancePoint >= 5) {
			lifeTimeLabel.text = "FULL";
		}else{
			string lifeTimeText = "" + ((int)SaveData.instance.data.addChanceTimer / 60).ToString("00") + ":" + ((int)SaveData.instance.data.addChanceTimer % 60).ToString("00");
			lifeTimeLabel.text = lifeTimeText;
		}

		float timer = SaveData.instance.data.lifeVideoTimer;
		bool canShowMovie = timer <= 0f;
		// The movie button needs Life ads to be active and lifeVideoTimer to be at or below zero.
		movieObject.SetActive(DiamondShop.GetUnityAdsActive(DiamondShop.HeartType.Life) && canShowMovie);

		bool isSpotOpen = SaveData.instance.data.newestShopFlag < ShopWindow.GetNewFlag();
		// Toggles the notice only when its state differs.
		if (shopNoticeObject.activeSelf != isSpotOpen) {
			shopNoticeObject.SetActive (isSpotOpen);
		}

	}

	public void StageStart()
	{
		StageStartStatic();
	}

	public static void StageStartStatic()
	{
		CityTutorial.SetData(CityTutorial.Place.PuzzleHelp, false);
		SceneManager2.instance.Load ("Stage");
	}



}
